/*
 * Builds a Stats record for the hand plus its called melds (fuLouList): the largest number suit,
 * pair counts, triplet counts and the count of terminal/honor tiles. Pair counts and the terminal
 * count look only at the concealed handIDs. Suit totals and triplet counts also include meld
 * tiles, which are converted through ToID.
 */
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MahjongAI.Processors
{
    /// <summary>
    /// 统计档案计算流程器
    /// </summary>
    internal class CalcStatsProcessor
    {
        public static void Run(CalcContext calcContext)
        {
            calcContext.stats = CalcStats(calcContext.handIDs, calcContext.fuLouList, calcContext.yakuPaiList);
        }
        private static Stats CalcStats(List<MahjongID> handIDs, List<Face> fuLouList, List<MahjongID> yakuPaiList)
        {
            // Contains scans yakuPaiList linearly on every call.
            bool IsYakuPai(MahjongID id) => yakuPaiList.Contains(id);

            var stats = new Stats();
            var allTiles = new List<MahjongID>(handIDs);

            // allTiles starts as a copy of handIDs, so appending meld tiles leaves the caller's
            // hand list unchanged.
            foreach (var fuLou in fuLouList) allTiles.AddRange(fuLou.tiles.Select(x => x.ToID()));

            // 花色统计
            var wanCnt = allTiles.Count(id => id.IsWan());
            var bingCnt = allTiles.Count(id => id.IsBing());
            var tiaoCnt = allTiles.Count(id => id.IsTiao());
            stats.MaxNumberTileCount = Math.Max(wanCnt, Math.Max(bingCnt, tiaoCnt));
            // Ties go to the suit tested first: 4 wan and 4 tiao report WAN. If there are no
            // number tiles the count is 0, which gives None.
            if (stats.MaxNumberTileCount == 0) stats.MaxNumberTileSuit = TileSuit.None;     // 没有数牌
            else if (stats.MaxNumberTileCount == wanCnt) stats.MaxNumberTileSuit = TileSuit.WAN;
            else if (stats.MaxNumberTileCount == bingCnt) stats.MaxNumberTileSuit = TileSuit.BING;
            else if (stats.MaxNumberTileCount == tiaoCnt) stats.MaxNumberTileSuit = TileSuit.TIAO;
            else stats.MaxNumberTileSuit = TileSuit.None;

            // 对子统计
            var groupsByID = handIDs.GroupBy(id => id);
            // A group of 3 or 4 identical tiles also counts as one pair.
            stats.PairCount = groupsByID.Count(g => g.Count() >= 2);
            stats.HonorPairCount = groupsByID.Count(g => g.Key.IsHonor() && g.Count() >= 2);
            stats.YakuPairCount = groupsByID.Count(g => IsYakuPai(g.Key) && g.Count() >= 2);

            // 刻子统计
            var groupsByAllID = allTiles.GroupBy(id => id);
            // Groups of 4 also count, since the test is >= 3.
            stats.HonorTripletCount = groupsByAllID.Count(g => g.Key.IsHonor() && g.Count() >= 3);
            stats.YakuTripletCount = groupsByAllID.Count(g => IsYakuPai(g.Key) && g.Count() >= 3);

            // 幺九牌统计
            stats.TerminalHonorCount = handIDs.Count(id => id.IsTerminal() || id.IsHonor());

            return stats;
        }

    }
}
