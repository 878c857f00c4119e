/*
 * Chooses the tile to discard and stores it in ctx.tempDiscardedTile. Run branches on the tile
 * strategy. Some strategies let their own processor score the hand and then take the best entry of
 * ctx.selectedTiles. Others narrow the hand to candidate tiles and pick the one with the best
 * efficiency. With no strategy, it tries each distinct discard against the main yaku, keeps up to
 * ten, and picks among them by efficiency; with no main yaku or no candidates, it ranks by
 * efficiency plus dora-use expectation. Each pick overwrites ctx.selectedTiles.
 */
using MahjongAI.MahjongContext;
using System.Collections.Generic;
using System.Linq;
using MahjongAI.Processors.SelectTile.Strategy;
using MahjongAI.StandardMahjong;
using System;
using MahjongAI.Tool;
using MahjongAI.Config;
using MahjongAI.Processors.YakuAnalyzers;
using MahjongAI.Processors.FastSplit;
using MahjongAI.Processors.DoraCalcers;
using MahjongAI.Utils;


namespace MahjongAI.Processors
{
    /// <summary>
    /// 决定牌策略统一入口
    /// </summary>
    static class DiscardSelectorProcessor
    {
        /// <summary>
        /// Upper bound on how many discards, ranked by main-yaku score, go on to the efficiency
        /// pick; a hand with fewer distinct tiles yields fewer.
        /// </summary>
        private const int TOP_K_BY_MAIN = 10;

        public static void Run(CalcContext ctx)
        {
            var pool = ctx.handIDs;
            var eff = ctx.tileEfficiency;

            switch (ctx.tileStrategy)
            {
                case TileStrategy.Riichi:
                    // The strategy processor fills ctx.selectedTiles; the pick takes the highest
                    // unified score, breaking ties by speed score and then by sub-yaku match
                    // score.
                    Riichi_SelectTileProcessor.Run(ctx);
                    ctx.tempDiscardedTile = ctx.selectedTiles.OrderByDescending(x => x.unifiedScore).ThenByDescending(x => x.speedScore).ThenByDescending(x => x.subYakuMatchScore).First().tileID;
                    return;

                case TileStrategy.Chiitoi:
                    ctx.tempDiscardedTile = PickByEffAndDora(ctx);
                    return;

                case TileStrategy.Honitsu:
                    // Candidates are number tiles outside the target suit, so honors are kept for
                    // the half-flush; when there are none, the whole hand is ranked by efficiency
                    // instead.
                    var offSuitTiles = pool.Where(t => (t.GetSuit() != ctx.targetSuit) && (!t.IsHonor())).ToList();
                    ctx.tempDiscardedTile = offSuitTiles.Count > 0 ? PickByEfficiency(ctx, offSuitTiles, eff) : PickByEfficiency(ctx, pool, eff);
                    return;

                case TileStrategy.YakuHai:
                    YakuHai_SelectTileProcessor.Run(ctx);
                    // Same ranking as the Riichi branch, applied to the list the yakuhai processor
                    // filled.
                    ctx.tempDiscardedTile = ctx.selectedTiles.OrderByDescending(x => x.unifiedScore).ThenByDescending(x => x.speedScore).ThenByDescending(x => x.subYakuMatchScore).First().tileID;
                    return;

                case TileStrategy.ShokuTanyao:
                    // Tiles for which IsTerminal holds go first, the most efficient one winning;
                    // the dora-aware pick runs only when the hand holds none.
                    var terminalTiles = pool.Where(t => t.IsTerminal()).ToList();
                    if (terminalTiles.Count > 0)
                    {
                        ctx.tempDiscardedTile = PickByEfficiency(ctx, terminalTiles, eff);
                        return;
                    }
                    ctx.tempDiscardedTile = PickByEffAndDora(ctx);
                    return;

                // None, and any strategy not handled above, falls through to the main-yaku path
                // below.
                case TileStrategy.None:
                    break;
            }

            if (ctx.mainYaku == null)
            {
                ctx.tempDiscardedTile = PickByEffAndDora(ctx);
                return;
            }

            // The list is empty only for an empty hand, since each distinct tile gets a score.
            var mainYakuDiscards = EvaluateMainYakuByDiscard(ctx, ctx.mainYaku.Value);
            if (mainYakuDiscards.Count == 0)
            {
                ctx.tempDiscardedTile = PickByEffAndDora(ctx);
            }
            else
            {
                // Efficiency alone decides among the kept discards; their order by yaku score is
                // not used after the cut.
                ctx.tempDiscardedTile = PickByEfficiency(ctx, mainYakuDiscards, eff);
            }
        }

        /// <summary>
        /// Simulates each distinct discard on a child context that shares the parent's meld, yaku
        /// and suit settings but owns a copy of the hand, reruns setup, split, stats and yaku init,
        /// and reads the main yaku's match score.
        /// </summary>
        static List<MahjongID> EvaluateMainYakuByDiscard(CalcContext ctx, YakuType mainYaku)
        {
            // ---- 1) 逐张试探，得到每一张打后的 (id, score) 列表 ----
            var scored = new List<(MahjongID id, int score)>(ctx.handIDs.Count);
            foreach (var id in ctx.handIDs.Distinct()) // 去重后逐张试探
            {
                var child = new CalcContext
                {
                    fuLouCount = ctx.fuLouCount,
                    fuLouList = ctx.fuLouList,
                    isMenQianQing = ctx.isMenQianQing,
                    yakuPaiList = ctx.yakuPaiList,
                    targetSuit = ctx.targetSuit,
                    tileStrategy = ctx.tileStrategy,
                    yuPaiMap = ctx.yuPaiMap,

                    handIDs = ctx.handIDs.ToList(), // 克隆
                };
                // Remove drops a single copy, so a discarded pair tile leaves one copy in the
                // child hand.
                child.handIDs.Remove(id);

                BaseSetupProcessor.Run(child);
                FastSplitProcessor.Run(child);

                CalcStatsProcessor.Run(child);
                YakuInitProcessor.Run(child);
                YakuScoreRegistry.Evaluate(mainYaku, child);

                scored.Add((id, child.yakuMatchScores[mainYaku]));
            }

            // ---- 2) 取前 K 名 ----
            int k = Math.Min(scored.Count, TOP_K_BY_MAIN);
            // OrderByDescending is stable, so equal scores keep first-appearance order: scores A
            // 70, B 85, C 70 give B, A, C.
            return scored
                .OrderByDescending(x => x.score)
                .Take(k)
                .Select(x => x.id)
                .ToList();
        }

        /// <summary>
        /// Returns the tile with the highest efficiency, counting missing entries as 0. It records
        /// every candidate in ctx.selectedTiles, with speed and unified score both set to that
        /// efficiency. Because the comparison is strict and starts from negative infinity, the
        /// earliest of tied tiles wins. Empty input returns tile 0 and leaves an empty list.
        /// </summary>
        static MahjongID PickByEfficiency(CalcContext ctx, IEnumerable<MahjongID> tiles,
                                          Dictionary<MahjongID, int> eff)
        {
            var selectedTiles = new List<SelectedTile>();

            var best = (MahjongID)0;
            double bestScore = double.NegativeInfinity;
            foreach (var t in tiles)
            {
                int s = eff.TryGetValue(t, out var v) ? v : 0;
                // Every entry carries the same sub-yaku match score, so it cannot separate these
                // candidates.
                var newTile = new SelectedTile
                {
                    tileID = t,
                    speedScore = s,
                    unifiedScore = s,
                    subYaku = ctx.mainYaku,
                    subYakuMatchScore = ctx.mainYaku == null ?
                    0 :
                    ctx.yakuMatchScores[ctx.mainYaku.Value],
                };

                selectedTiles.Add(newTile);

                if (s > bestScore)
                {
                    bestScore = s;
                    best = t;
                }
            }

            ctx.selectedTiles = selectedTiles;

            return best;
        }

        #region 自动决定打哪张牌
        
        /// <summary>
        /// Keeps the tiles whose efficiency is within effDelta of the best and scores each by
        /// efficiency plus 100 times the dora-use expectation of the hand left after the discard.
        /// With effDelta 2, efficiencies 20, 19 and 17 keep only the first two; a 19 with
        /// expectation 0.357 scores 19 + 35 = 54 and beats a 20 with 0.2 (20 + 20 = 40).
        /// </summary>
        static MahjongID PickByEffAndDora(CalcContext ctx, int effDelta = TileEfficiencyUtil.speedScoreDif)
        {
            var selectedTiles = new List<SelectedTile>();

            // 计算最高效率
            int maxEff = ctx.tileEfficiency.Select(e => e.Value).Max();

            // 找到效率接近的牌
            var candidatesByEff = ctx.tileEfficiency
                .Where(e => maxEff - e.Value <= effDelta)
                .ToList();

            // 接着被打后的手牌
            foreach (var candidate in candidatesByEff)
            {
                var newTile = new SelectedTile
                {
                    tileID = candidate.Key,
                    speedScore = candidate.Value,
                };

                var child = ctx.CreateNextContext();
                // The hand ID list and the tile list must lose the same tile, or the two views of
                // the child hand disagree; a plain copy goes before a red five.
                child.handIDs.Remove(newTile.tileID);
                child.handPais.Remove(child.handPais
                    .OrderBy(p => p.IsRedDora()).First(p => p.ToID() == newTile.tileID));
                BaseSetupProcessor.Run(child);

                PrefireProcessor.Run(child);

                DoraUseExpectationProcessor.Run(child);

                newTile.doraUseExp = child.doraUseExpectation;

                // The cast truncates, so expectation differences under 0.01 leave the unified
                // score unchanged.
                newTile.unifiedScore = newTile.speedScore + (int)(100 * newTile.doraUseExp);

                selectedTiles.Add(newTile);
            }

            ctx.selectedTiles = selectedTiles;

            // Ties on unified score fall back to raw efficiency, then to the unrounded
            // expectation.
            return ctx.selectedTiles
                .OrderByDescending(x => x.unifiedScore)
                .ThenByDescending(x => x.speedScore)
                .ThenByDescending(x => x.doraUseExp)
                .First().tileID;
        }
        #endregion
    }
}
