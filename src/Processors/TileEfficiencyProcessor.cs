/*
 * Scores each possible discard: for every distinct tile in the hand it removes one copy and reruns
 * the split, shanten, effective-draw, improve-draw, quality and speed-score steps on a scratch
 * context. The resulting speedScore is stored under that tile in ctx.tileEfficiency. One scratch
 * context serves all discards: only handIDs, splitResult and effectiveDraws are reset on each
 * pass, while the fuLou fields and yuPaiMap are set once before the loop.
 */
using System.Collections.Generic;
using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.Processors.FastSplit;
using MahjongAI.Processors.SpeedCalcers;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors
{
    static class TileEfficiencyProcessor
    {
        public static void Run(CalcContext ctx)
        {
            // 拆分
            SimpleSplitProcessor.Run(ctx);

            var tileEfficiency = new Dictionary<MahjongID, int>(ctx.handIDs.Count);
            var tempCtx = new CalcContext
            {
                // 副露已经载入计算上下文
                fuLouCount = ctx.fuLouCount,
                fuLouList = ctx.fuLouList,

                yuPaiMap = ctx.yuPaiMap,
            };

            // 对每一张可能弃牌的牌
            foreach (var discarded in ctx.handIDs.Distinct())
            {
                // 加载临时的计算上下文
                tempCtx.handIDs = ctx.handIDs.ToList();
                // List.Remove drops only the first copy, so a hand holding two of a tile is scored
                // with one still in it.
                tempCtx.handIDs.Remove(discarded);
                tempCtx.splitResult = ctx.splitResult.Copy();
                tempCtx.effectiveDraws = new List<MahjongID>();

                // 拆分
                SimpleSplitProcessor.Run(tempCtx);
                FastSplitProcessor.Run(tempCtx);

                // 计算有效进张
                CalcXiangTingShuProcessor.Run(tempCtx);
                CalcEffectiveDrawsProcessor.Run(tempCtx);

                // 计算进张枚数
                CalcEffectiveDrawCountProcessor.Run(tempCtx);

                // 计算改良枚数
                CalcImproveDrawsProcessor.Run(tempCtx);

                // 统一率
                UnifiedDrawQualityProcessor.Run(tempCtx);

                // 速度分
                SpeedScoreProcessor.Run(tempCtx);

                tileEfficiency[discarded] = tempCtx.speedScore;
            }

            ctx.tileEfficiency = tileEfficiency;
        }
    }

}
