/*
 * Scores every discard whose speed is close to the best under the Riichi strategy and stores all
 * of them, unranked, in ctx.selectedTiles. For each candidate, a child context gets the tile
 * removed from both hand lists. BaseSetupProcessor and PrefireProcessor then run on it before
 * CalcSubYaku and DoraUseExpectationProcessor read it. The unified score adds the speed score,
 * twice the sub-yaku match score and the dora use expectation times 100.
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
    /// 立直选牌
    /// </summary>
    static class Riichi_SelectTileProcessor
    {
        //假算和分计算统一时用
        //大概是20符2番
        const int SUB_YAKU_CALC_SCALE = 2;
        //计算宝牌使用期望得分时用
        //因为DoraUseExp通常只有0.01~0.1，以100为单位比较好
        const int DORA_USE_EXP_CALC_SCALE = 100;

        public static void Run(CalcContext ctx)
        {
            var ret = new List<SelectedTile>();


            //速度评分
            var maxEff = ctx.tileEfficiency.Select(e => e.Value).Max();
            // Every discard whose speed score is within speedScoreDif of the best is kept as
            // a candidate, so a slightly slower discard can still win on yaku or dora value.
            var bestList = ctx.tileEfficiency.Where(e => (maxEff - e.Value) <= TileEfficiencyUtil.speedScoreDif).ToList();
            foreach (var kvp in bestList)
            {
                var selected = new SelectedTile();
                selected.tileID = kvp.Key;
                selected.speedScore = kvp.Value;


                var nextCtx = ctx.CreateNextContext();
                // One copy of the discard is removed from both handIDs and handPais before the
                // setup processors run on the child context.
                nextCtx.handIDs.Remove(selected.tileID);
                nextCtx.handPais.Remove(nextCtx.handPais.Find(p => p.ToID() == selected.tileID));
                BaseSetupProcessor.Run(nextCtx);
                PrefireProcessor.Run(nextCtx);

                //加番评分 即假算该牌加番时的最高分
                var (subYaku, subYakuMatchScore) = CalcSubYaku(nextCtx);
                selected.subYaku = subYaku;
                selected.subYakuMatchScore = subYakuMatchScore;

                //宝牌使用期望
                DoraUseExpectationProcessor.Run(nextCtx);
                selected.doraUseExp = nextCtx.doraUseExpectation;

                //Unified
                selected.unifiedScore =
                    selected.speedScore +
                    SUB_YAKU_CALC_SCALE * selected.subYakuMatchScore +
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
            nextCtx.tileStrategy = TileStrategy.Riichi;
            YakuInitProcessor.Run(nextCtx);
            SubYakuSelectorProcessor.Run(nextCtx);
            // With no sub-yaku chosen, (null, 0) is returned, so the sub-yaku term adds nothing to
            // the unified score.
            if (nextCtx.subYaku.HasValue)
            {
                return (nextCtx.subYaku, nextCtx.yakuMatchScores[nextCtx.subYaku.Value]);
            }
            return (null, 0);
        }

    }
}
