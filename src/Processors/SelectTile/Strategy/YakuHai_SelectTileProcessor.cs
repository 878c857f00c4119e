/*
 * Scores discard candidates for a hand aiming at yakuhai and stores them all, unranked, in
 * ctx.selectedTiles. A tile from a yakuhai pair or triplet is never offered as a candidate. The
 * candidates are the other tiles within five times speedScoreDif of the best speed among them.
 * Each is evaluated on a child context with the tile removed, as in the riichi strategy. Here,
 * though, the strategy is TileStrategy.YakuHai, and the sub-yaku weight is that yaku's fan count
 * times 4 rather than a fixed factor.
 */
using System.Collections.Generic;
using System.Linq;
using MahjongAI.Config;
using MahjongAI.MahjongContext;
using MahjongAI.Processors.DoraCalcers;
using MahjongAI.Processors.YakuAnalyzers;
using MahjongAI.StandardMahjong;
using MahjongAI.Utils;

namespace MahjongAI.Processors.SelectTile.Strategy
{
    /// <summary>
    /// 役牌狙
    /// </summary>
    static class YakuHai_SelectTileProcessor
    {
        //计算宝牌使用期望得分时用
        //因为DoraUseExp通常只有0.01~0.1，以100为单位比较好
        const int DORA_USE_EXP_CALC_SCALE = 100;
        

        public static void Run(CalcContext ctx)
        {
            var ret = new List<SelectedTile>();

            //先挑出役牌的对子
            List<MahjongID> keep = ctx.handIDs.Where(t => ctx.yakuPaiList.Contains(t)).GroupBy(t => t).Where(g => g.Count() >= 2 && g.Count() <= 3).Select(g => g.Key).ToList();


            //速度评价: 保留役牌对子 + 其他牌中速度最佳的牌
            var maxEff = ctx.tileEfficiency.Where(t => !keep.Contains(t.Key)).Select(e => e.Value).Max();
            // The window is five times the riichi strategy's width, so slower discards are still
            // scored; with speedScoreDif 2 and a best score of 40, scores down to 30 qualify.
            var bestList = ctx.tileEfficiency.Where(t => !keep.Contains(t.Key)).Where(e => (maxEff - e.Value) <= TileEfficiencyUtil.speedScoreDif * 5).ToList();
            foreach (var kvp in bestList)
            {
                var selected = new SelectedTile();
                selected.tileID = kvp.Key;
                selected.speedScore = kvp.Value;


                var nextCtx = ctx.CreateNextContext();
                // One copy of the discard leaves both hand lists before setup runs on the child
                // context.
                nextCtx.handIDs.Remove(selected.tileID);
                nextCtx.handPais.Remove(nextCtx.handPais.Find(p => p.ToID() == selected.tileID));
                BaseSetupProcessor.Run(nextCtx);
                PrefireProcessor.Run(nextCtx);

                //加番评分 即假算该牌加番时的最高分



                var (subYaku, subYakuMatchScore) = CalcSubYaku(nextCtx);
                selected.subYaku = subYaku;
                selected.subYakuMatchScore = subYakuMatchScore;
                int subYakuCalcScale = CalcSubYakuScale(subYaku);

                //宝牌使用期望
                DoraUseExpectationProcessor.Run(nextCtx);
                selected.doraUseExp = nextCtx.doraUseExpectation;

                //Unified
                selected.unifiedScore =
                    selected.speedScore +
                    subYakuCalcScale * selected.subYakuMatchScore +
                    (int)(DORA_USE_EXP_CALC_SCALE * selected.doraUseExp);

                ret.Add(selected);
            }


            ctx.selectedTiles = ret;
        }

        /// <summary>
        /// 计算加番得分 (得分最高的副露)
        /// </summary>
        private static (YakuType?, int) CalcSubYaku(CalcContext nextCtx)
        {
            nextCtx.tileStrategy = TileStrategy.YakuHai;
            YakuInitProcessor.Run(nextCtx);
            SubYakuSelectorProcessor.Run(nextCtx);
            if (nextCtx.subYaku.HasValue)
            {
                return (nextCtx.subYaku, nextCtx.yakuMatchScores[nextCtx.subYaku.Value]);
            }
            return (null, 0);
        }

        private static int CalcSubYakuScale(YakuType? subYaku)
        {
            // No sub-yaku gives weight 0, which drops the term. Otherwise the weight is the fan
            // count from YakuFanShuRegistry times 4, so 2 fan gives 8.
            if (!subYaku.HasValue) return 0;

            var fanShu = YakuFanShuRegistry.GetFanShu(subYaku.Value);
            return fanShu * 4;

        }
    }
}
