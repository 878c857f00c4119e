/*
 * Finds the tiles whose addition to the hand would lower the shanten count (向听数), then stores that
 * list on the context without the tile tentatively discarded. Each candidate from the standard
 * tile set is placed in an extra slot at the end of a copy of the hand. The hand is re-split with
 * SimpleSplitProcessor unless the candidate stands alone. CalcXiangTingShuProcessor is then run on
 * one reused scratch context, and the candidate is kept if the shanten drops. When a previous draw
 * list exists, its tiles that are not adjacent to the new draw are carried over, and only adjacent
 * candidates are retested.
 */
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using System.Collections.Generic;

namespace MahjongAI.Processors
{
    /// <summary>
    /// 有效进张牌计算流程器
    /// </summary>
    internal class CalcEffectiveDrawsProcessor
    {
        public static void Run(CalcContext calcContext)
        {
            calcContext.effectiveDraws = CalcEffectiveDraws(calcContext.effectiveDraws, calcContext.splitResult, calcContext.handIDs, calcContext.fuLouCount, calcContext.xiangTingShu);
            // List.Remove deletes only the first match and does nothing if the discarded tile is
            // not in the list.
            calcContext.effectiveDraws.Remove(calcContext.tempDiscardedTile);
        }

        /// <summary>
        /// 计算有效进张牌：补入哪些牌可以使向听数减少
        /// </summary>
        /// <param name="upEffDraws">上一次的有效进张（与刚摸到的牌不相邻的直接保留，只重新计算相邻的牌）</param>
        /// <param name="splitResult">当前手牌的分拆结果</param>
        /// <param name="handIDs">手牌列表，最后一张为刚摸到的牌</param>
        /// <param name="fuLouCount">副露组数</param>
        /// <param name="xiangTingShu">当前的向听数</param>
        private static List<MahjongID> CalcEffectiveDraws(List<MahjongID> upEffDraws, HandSplitResult splitResult, List<MahjongID> handIDs, int fuLouCount, int xiangTingShu)
        {
            var effDraws = new List<MahjongID>(34);// 其实不会有34种进张，这里设置成 34 是为了防止 List扩容

            bool onlyNearDrawn = false; // 是否只检查与刚摸到的牌相邻的候选牌
            // The index-from-end operator takes the last hand entry as the freshly drawn tile, so
            // handIDs must not be empty.
            var drewTile = handIDs[^1];
            if (upEffDraws != null && upEffDraws.Count > 0)
            {
                onlyNearDrawn = true;
                for (int i = 0; i < upEffDraws.Count; i++)
                {
                    // Earlier draws that are not adjacent to the new tile are kept without
                    // re-running the shanten calculation.
                    if (!MahjongID_Tool.IsAdjacent(upEffDraws[i], drewTile, true)) { effDraws.Add(upEffDraws[i]); }
                }
            }

            var newHandTiles = new List<MahjongID>(handIDs.Count + 1);
            newHandTiles.AddRange(handIDs);
            // A default placeholder slot; each loop pass overwrites it with the current candidate,
            // so the same list is reused.
            newHandTiles.Add(default);
            var lastIdx = newHandTiles.Count - 1;

            // One scratch context serves every candidate; its split result and shanten are
            // overwritten on each pass.
            var newHandCtx = new CalcContext
            {
                fuLouCount = fuLouCount,
                handIDs = newHandTiles
            };

            // 补入牌的候选集
            var candidateTiles = MahjongID_Set.STANDARD_PAI;
            for (int i = 0; i < candidateTiles.Count; i++)
            {
                if (onlyNearDrawn && !MahjongID_Tool.IsAdjacent(candidateTiles[i], drewTile, true)) continue;

                newHandTiles[lastIdx] = candidateTiles[i];
                // The split is copied on each pass, so changes made for one candidate do not carry
                // into the next one or into the caller's splitResult.
                newHandCtx.splitResult = splitResult.Copy();

                bool isSingle = IsSingle(newHandTiles); // 是否单骑听

                // For an isolated candidate the copied split is used as is, which skips the
                // re-split.
                if (isSingle == false)
                {
                    SimpleSplitProcessor.Run(newHandCtx); // 如不是单骑听，则重新计算分拆
                }

                CalcXiangTingShuProcessor.Run(newHandCtx); // 计算向听数
                // A candidate counts only if the shanten drops strictly; an equal shanten does not
                // count.
                if (newHandCtx.xiangTingShu < xiangTingShu) effDraws.Add(candidateTiles[i]);
            }

            return effDraws;
        }

        /// <summary>
        /// 是否单骑听
        /// 最后一张牌与前面的牌都不相同，且不能与同花色的序数牌构成搭子（数值相差不超过 2）
        /// </summary>
        /// <param name="handIDs">手牌 MahjongID 列表，最后一张为补入的牌</param>
        private static bool IsSingle(List<MahjongID> handIDs)
        {
            // A null or empty list returns false.
            int totalTiles = handIDs?.Count ?? 0;
            if (totalTiles == 0) return false;

            // 获取最后补入的那张牌
            MahjongID drawnTile = handIDs[totalTiles - 1]; 
            int drawnTileID = (int)drawnTile;
            bool drawnTileIsNumeric = drawnTileID < 30;
            // IDs below 30 are read as number tiles: the tens digit is the suit (0 for IDs under
            // 10) and the ones digit is the rank. For example, ID 23 gives suit 2, rank 3, and ID
            // 7 gives suit 0, rank 7.
            int drawnSuitOffset = drawnTileIsNumeric ? (drawnTileID < 10 ? 0 : drawnTileID / 10) : -1;
            int drawnRankValue  = drawnTileIsNumeric ? drawnTileID % 10 : -1;

            for (int i = 0; i < totalTiles - 1; i++)
            {
                // An identical earlier tile would form a pair, so the candidate is not single.
                if (handIDs[i] == drawnTile){return false;}

                if (drawnTileIsNumeric)
                {
                    int handTileIntID = (int)handIDs[i];
                    // Non-number hand tiles cannot form a run with a number tile.
                    if (handTileIntID >= 30) continue;

                    int offset = handTileIntID < 10 ? 0 : handTileIntID / 10;
                    if (offset != drawnSuitOffset) continue;

                    int rank  = handTileIntID % 10;
                    int delta = rank - drawnRankValue;
                    if (delta == 0) return false;  // 刻搭
                    if (delta < 0) delta = -delta; // delta 取绝对值
                    // Example: drawn rank 5 against hand rank 3 gives delta 2, a gapped partial
                    // run, so the result is false; rank 8 against 5 gives 3 and the scan
                    // continues.
                    if (delta <= 2) return false;  // 顺搭
                }
            }

            return true;// 没有可搭配的牌，是单骑
        }
    }
}
