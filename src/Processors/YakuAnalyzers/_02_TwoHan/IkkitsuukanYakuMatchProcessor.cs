/*
 * Scores from 0 to 100 how close the hand is to a 1–9 straight in one suit, and stores the best
 * suit's score under Ittsuu. The suits are tried in turn. A suit is dropped when two or more
 * called melds cannot be part of the straight. Otherwise each number 1–9 is checked against the
 * hand and against covering called chis, and each absent number is charged by how many copies
 * remain unseen. A suit where any absent number has no copies left gets no score at all.
 */
using System.Collections.Generic;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers._02_TwoHan
{
    /// <summary>
    /// 一气通贯(Ittsuu)
    /// 
    /// 覆盖率百分比：
    /// - 满分 100，对万/饼/条分别计算，取最高分
    /// - 该花色 1-9 的每张数牌：手牌中已有，或被副露中该花色的 123/456/789 吃牌覆盖：+12/张
    /// - 缺失的数牌按 yuPaiMap 剩余张数扣分：剩余 1 扣 8；剩余 2 扣 5；剩余 3 扣 2；剩余 4 及以上不扣
    ///   若某缺失数牌剩余为 0，该花色不可能，直接跳过该花色
    /// - 若副露中有两个或以上不是该花色 123/456/789 吃牌的面子，直接跳过该花色
    /// </summary>
    internal static class IkkitsuukanYakuMatchProcessor
    {
        /// <summary>
        /// Points for each number already held or covered. Nine of them give 108, which is later
        /// clamped to 100.
        /// </summary>
        private const int HELD_OK = 12;

        public static void Run(CalcContext ctx)
        {
            int best = 0;

            TileSuit[] suits = new TileSuit[] { TileSuit.WAN, TileSuit.BING, TileSuit.TIAO };

            foreach (TileSuit suit in suits)
            {
                // A suit with two such melds is skipped and contributes nothing to best.
                if (HasTwoOrMoreNonTargetMelds(ctx.fuLouList, suit)) continue;

                bool[] coveredByFuLouChi = BuildCoveredMapByFuLouTargetChi(ctx.fuLouList, suit);

                int score = 0;
                bool ok = true;

                for (int num = 1; num <= 9; num++)
                {
                    MahjongID id = GetId(suit, num);
                    // A number counts as present if the hand holds even one copy. A chi that
                    // covers it counts the same.
                    bool heldByHand = ctx.handTileStackEx.GetTileCount(id) > 0;
                    bool coveredByFuLou = coveredByFuLouChi[num];

                    if (heldByHand || coveredByFuLou)
                    {
                        score += HELD_OK;
                        continue;
                    }

                    // Worked example: eight numbers present and one missing with 2 unseen copies
                    // gives 8*12 - 5 = 91.
                    int pool = ctx.yuPaiMap[id];
                    if (pool <= 0)
                    {
                        ok = false;
                        break;
                    }

                    score += MissingPoolPoints(pool);
                }

                // The loop breaks as soon as a number has no copies left. That suit is then
                // ignored, not scored as 0 points.
                if (!ok) continue;

                if (score < 0) score = 0;
                if (score > 100) score = 100;

                if (score > best) best = score;
            }

            ctx.yakuMatchScores[YakuType.Ittsuu] = best;
        }

        /// <summary>
        /// Counts every called meld that is not a 1-, 4- or 7-start chi in this suit, including
        /// pongs and kans. It returns as soon as the second one is found.
        /// </summary>
        private static bool HasTwoOrMoreNonTargetMelds(List<Face> fuLouList, TileSuit suit)
        {
            int cnt = 0;

            foreach (Face f in fuLouList)
            {
                bool isTarget = IsTargetChiForSuit(f, suit);

                if (isTarget) continue;

                cnt++;
                if (cnt >= 2) return true;
            }

            return false;
        }

        private static bool[] BuildCoveredMapByFuLouTargetChi(List<Face> fuLouList, TileSuit suit)
        {
            // Indexed by tile number 1–9, and slot 0 is unused. Target chis start at 1, 4 or 7, so
            // start+2 never goes past 9.
            bool[] covered = new bool[10];

            foreach (Face f in fuLouList)
            {
                if (f.type != FaceType.Chi) continue;

                bool isTarget = IsTargetChiForSuit(f, suit);
                if (!isTarget) continue;

                // The number of the chi's first tile is taken as the start of its run.
                MahjongID id = MahjongID_EX.ToID(f.tiles[0]);
                int start = MahjongID_Tool.GetNum(id);

                covered[start] = true;
                covered[start + 1] = true;
                covered[start + 2] = true;
            }

            return covered;
        }

        private static bool IsTargetChiForSuit(Face f, TileSuit suit)
        {
            if (f.type != FaceType.Chi) return false;

            MahjongID id = MahjongID_EX.ToID(f.tiles[0]);

            if (MahjongID_EX.GetSuit(id) != suit) return false;

            int num = MahjongID_Tool.GetNum(id);
            return num == 1 || num == 4 || num == 7;
        }

        /// <summary>
        /// Penalty for one missing number, based on its unseen copies. Four or more copies cost
        /// nothing, and so do values not listed.
        /// </summary>
        private static int MissingPoolPoints(int pool)
        {
            switch (pool)
            {
                case 1: return -8;
                case 2: return -5;
                case 3: return -2;
                default: return 0;
            }
        }

        /// <summary>
        /// Relies on each suit's nine IDs being consecutive from WAN_1, BING_1 and TIAO_1.
        /// </summary>
        private static MahjongID GetId(TileSuit suit, int num)
        {
            switch (suit)
            {
                case TileSuit.WAN:
                    return MahjongID.WAN_1 + (num - 1);
                case TileSuit.BING:
                    return MahjongID.BING_1 + (num - 1);
                case TileSuit.TIAO:
                    return MahjongID.TIAO_1 + (num - 1);
                default:
                    return MahjongID.NONE;
            }
        }
    }
}
