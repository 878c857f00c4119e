/*
 * Scores, from 0 to 100, progress toward the pure nine-gates form within one suit of a closed
 * hand, and writes the score under JunseiChuurenPoutou. Per suit it gathers hand counts h and pool
 * counts p and skips suits that cannot reach NEED. A 14-tile winning shape checked by IsJunsei14,
 * or a 13-tile 1112345678999 wait, gives 100 and stops the loop. Otherwise end and middle weights
 * are summed, less penalties for paired middle numbers, for an end quad whose middles are all
 * single with none in the pool, and for off-suit tiles. The best clamped suit score is written.
 */
using System;
using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using static MahjongAI.StandardMahjong.MahjongID_EX;
using static MahjongAI.StandardMahjong.MahjongID_Set;

namespace MahjongAI.Processors.YakuAnalyzers._06_DoubleYakuman
{
    /// <summary>
    /// [风暴过滤器系统 V2.0] 纯正九莲宝灯 (_06_DoubleYakuman)
    /// </summary>
    internal static class JunseiChuurenPoutouYakuMatchProcessor
    {
        // 目标：必须是 1112345678999 + 任意一张
        // 索引 1~9 对应数字 1~9 的最少所需张数
        private static readonly int[] NEED = new int[] { 0, 3, 1, 1, 1, 1, 1, 1, 1, 3 };

        private const int END_HAVE_GE3 = 17;
        private const int END_HAVE2_P1 = 13;
        private const int END_FAR_GE3 = 4;

        private const int MID_HAVE1 = 10;
        private const int MID_MISS_P1 = 1;

        /// <summary>
        /// Applied once per middle number held twice or more, so two such numbers cost 20.
        /// </summary>
        private const int PURE_STRONG = -10;  // 每个成对的中张
        private const int PURE_BAD_END = -12; // 端牌 4 张、中张各 1 且牌河无中张

        // 色拼度调整
        private const int OFFSUIT_SINGLE_PEN = -2; // 每一杂色单张
        private const int OFFSUIT_CAP = -16;       // 色拼封顶

        public static void Run(CalcContext ctx)
        {
            if (!ctx.isMenQianQing || ctx.fuLouCount > 0)
            {
                ctx.yakuMatchScores[YakuType.JunseiChuurenPoutou] = 0;
                return;
            }

            int best = 0;

            // 逐花色进行独立推演 (万/饼/条)
            for (int suit = 0; suit < 3; suit++)
            {
                int[] h = new int[10];
                int[] p = new int[10];

                for (int n = 1; n <= 9; n++)
                {
                    MahjongID id = GetId(suit, n);
                    h[n] = ctx.handTileStackEx.GetTileCount(id);
                    // Only indexes 1 to 9 of h and p are filled.
                    p[n] = ctx.yuPaiMap[id];
                }

                // 独立硬要求：本花色某种至少要 NEED[n] 张
                bool canReach = true;
                for (int n = 1; n <= 9; n++)
                {
                    // E.g. one 9 in hand and one in the pool is short of the three required, so
                    // the suit is dropped.
                    if (h[n] + p[n] >= NEED[n]) continue;
                    canReach = false;
                    break;
                }
                if (!canReach) continue; // 本花色已无法凑成九莲形态

                // -------- 计算当前花色的分数 --------
                int numOfSuit = 0;
                for (int n = 1; n <= 9; n++) numOfSuit += h[n];

                // 14 张已是纯正九莲和了形
                if (numOfSuit == 14 && IsJunsei14(h))
                {
                    best = 100;
                    break;
                }

                // 13 张 1112345678999 九面听
                bool isNineWait =
                    numOfSuit == 13 &&
                    h[1] >= 3 && h[9] >= 3 &&
                    Enumerable.Range(2, 7).All(n => h[n] == 1);
                if (isNineWait)
                {
                    best = 100;
                    break;
                }

                int s = 0;

                // 端牌评估
                s += h[1] >= 3 ? END_HAVE_GE3 :
                     (h[1] == 2 && p[1] >= 1) ? END_HAVE2_P1 :
                     (h[1] + p[1] >= 3) ? END_FAR_GE3 : 0;

                s += h[9] >= 3 ? END_HAVE_GE3 :
                     (h[9] == 2 && p[9] >= 1) ? END_HAVE2_P1 :
                     (h[9] + p[9] >= 3) ? END_FAR_GE3 : 0;

                // 中张评估
                for (int n = 2; n <= 8; n++)
                {
                    // Each middle number in hand adds 10, otherwise 1 if a copy is still in the
                    // pool.
                    s += h[n] >= 1 ? MID_HAVE1 : (p[n] >= 1 ? MID_MISS_P1 : 0);
                }

                // 中张成对减分
                int pairedMid = Enumerable.Range(2, 7).Count(n => h[n] >= 2);
                if (pairedMid > 0) s += PURE_STRONG * pairedMid;

                // 端牌已有 4 张、中张各 1 且牌河无中张时扣分
                bool hasEndQuad = h[1] >= 4 || h[9] >= 4;
                bool singleMids = Enumerable.Range(2, 7).All(n => h[n] == 1);
                bool missPoolMid = Enumerable.Range(2, 7).All(n => p[n] == 0);
                // All three must hold together: a quad of 1 or 9, every middle number held once,
                // and no middle copy left in the pool.
                if (hasEndQuad && singleMids && missPoolMid)
                    s += PURE_BAD_END;

                // 色拼度调整
                TileSuit expectedSuit;
                // Suit indexes 0, 1 and 2 map to the TileSuit values compared below.
                switch (suit)
                {
                    case 0: expectedSuit = TileSuit.WAN; break;
                    case 1: expectedSuit = TileSuit.BING; break;
                    case 2: expectedSuit = TileSuit.TIAO; break;
                    default: expectedSuit = TileSuit.None; break;
                }

                int offsuitCount = ctx.handTileStackEx.ConvertToIDList()
                                                 .Count(id => id.GetSuit() != expectedSuit);

                int colorAdj = Math.Max(OFFSUIT_CAP, OFFSUIT_SINGLE_PEN * offsuitCount);
                s += colorAdj;

                // 漏斗下限与边界封顶
                if (s < 0) s = 0;
                if (s > 100) s = 100;

                if (s > best) best = s;
            }

            ctx.yakuMatchScores[YakuType.JunseiChuurenPoutou] = best;
        }

        /// <summary>
        /// 判断本花色 14 张是否为纯正九莲宝灯的和了形
        /// </summary>
        private static bool IsJunsei14(int[] h)
        {
            // Relies on the caller's 14-tile count; each accepted layout below sums to exactly 14.
            bool mids = Enumerable.Range(2, 7).All(n => h[n] == 1);

            // 1111 2345678 999
            if (h[1] == 4 && h[9] == 3 && mids) return true;

            // 111 2345678 9999
            if (h[9] == 4 && h[1] == 3 && mids) return true;

            // 111 2345678 999，其中一种中张为 2 张
            if (h[1] == 3 && h[9] == 3)
            {
                // Exactly one middle number may be doubled, e.g. counts 3,1,1,1,2,1,1,1,3 for
                // numbers 1 to 9.
                int twoCnt = Enumerable.Range(2, 7).Count(n => h[n] == 2);
                bool midOneOrTwo = Enumerable.Range(2, 7).All(n => h[n] == 1 || h[n] == 2);
                if (twoCnt == 1 && midOneOrTwo) return true;
            }
            return false;
        }

        private static MahjongID GetId(int suit, int num)
        {
            // Adds num-1 to the first ID of suit 0, 1 or 2; any other suit gives NONE.
            return suit switch
            {
                0 => MahjongID.WAN_1 + (num - 1),  // 万
                1 => MahjongID.BING_1 + (num - 1), // 饼
                2 => MahjongID.TIAO_1 + (num - 1), // 条
                _ => MahjongID.NONE
            };
        }
    }
}
