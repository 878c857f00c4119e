/*
 * Scores, from 0 to 100, how close a closed hand is to the 1112345678999-plus-one shape within one
 * suit, and writes the score under ChuurenPoutou. Any open meld gives 0. Each of the three suits
 * is tried on its own: per-number hand counts (h) and pool counts (p) are gathered, and suits that
 * cannot reach NEED are skipped. A 13-tile exact shape gives 100 at once. Otherwise end, middle,
 * surplus and off-suit terms are summed and clamped, and the highest suit score is written.
 */
using System;
using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using static MahjongAI.StandardMahjong.MahjongID_EX;
using static MahjongAI.StandardMahjong.MahjongID_Set;

namespace MahjongAI.Processors.YakuAnalyzers._05_Yakuman
{
    /// <summary>
    /// [风暴过滤器系统 V2.0] 九莲宝灯 (_05_Yakuman)
    /// </summary>
    internal static class ChuurenPoutouYakuMatchProcessor
    {
        // ---------- 核心数值域 ----------
        // 目标：必须是 1112345678999 + 任意一张
        // 索引 1~9 对应数字 1~9 的最少所需张数
        private static readonly int[] NEED = { 0, 3, 1, 1, 1, 1, 1, 1, 1, 3 };

        // 端 1/9
        private const int END_HAVE_GE3 = 17;  // 手牌 >= 3
        private const int END_HAVE2_P1 = 13;  // 手牌 2 牌河 1
        /// <summary>
        /// Used when only hand plus pool reach three, e.g. one in hand and two in the pool gives 4.
        /// </summary>
        private const int END_FAR_GE3 = 4;    // 手牌 + 牌河 >= 3

        // 中张 2~8（刚好需要 1 张）
        private const int MID_HAVE1 = 11; // 手里有 1
        private const int MID_MISS_P1 = 1;  // 手牌 0 牌河 1

        // 多余张数或牌河仍有本花色时的加分
        private const int EXTRA_SAME_OK = 8;
        
        // 色拼度调整
        private const int OFFSUIT_SINGLE_PEN = -2; // 每一杂色单张
        /// <summary>
        /// The off-suit penalty is -2 per tile but never below -16, so eight or more off-suit tiles
        /// all cost the same.
        /// </summary>
        private const int OFFSUIT_CAP = -16;       // 色拼封顶

        public static void Run(CalcContext ctx)
        {
            if (!ctx.isMenQianQing || ctx.fuLouCount > 0)
            {
                ctx.yakuMatchScores[YakuType.ChuurenPoutou] = 0;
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
                    // Index 0 of h and p stays unused; only numbers 1 to 9 are filled.
                    p[n] = ctx.yuPaiMap[id];
                }

                // 本花色某种至少要 NEED[n] 张
                bool canReach = true;
                for (int n = 1; n <= 9; n++)
                {
                    // A suit is dropped if any number cannot reach its need even with every
                    // remaining copy, e.g. one 1 in hand with one in the pool is short of the
                    // three required.
                    if (h[n] + p[n] >= NEED[n]) continue;
                    canReach = false;
                    break;
                }
                if (!canReach) continue;

                int s = 0;

                int numOfSuit = 0;
                for (int n = 1; n <= 9; n++) numOfSuit += h[n];

                // 13 张 1112345678999 已听牌：满分
                if (numOfSuit == 13 && h[1] >= 3 && h[9] >= 3 &&
                    Enumerable.Range(2, 7).All(n => h[n] >= 1))
                {
                    best = 100;
                    break;
                }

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
                    // Each middle number in hand adds 11, otherwise 1 if a copy is still in the
                    // pool; holding all of 2 to 8 gives 77.
                    s += h[n] >= 1 ? MID_HAVE1 : (p[n] >= 1 ? MID_MISS_P1 : 0);
                }

                // 多余张数或牌河剩余
                int extraEx = 0; // 超出所需的张数
                for (int n = 1; n <= 9; n++) extraEx += Math.Max(0, h[n] - NEED[n]);
                int poolSum = 0;   // 牌河剩余合计
                for (int n = 1; n <= 9; n++) poolSum += p[n];
                // One flat bonus of 8, not per tile: it applies if any number is held beyond its
                // need or any copy of this suit remains in the pool.
                if (extraEx >= 1 || poolSum >= 1) s += EXTRA_SAME_OK;

                // 色拼度调整
                int offsuitCount = ctx.handTileStackEx.ConvertToIDList()
                                                 .Count(id => (int)id.GetSuit() != suit + 1);
                int colorAdj = Math.Max(OFFSUIT_CAP, OFFSUIT_SINGLE_PEN * offsuitCount);
                s += colorAdj;

                // 截断到 0~100
                if (s < 0) s = 0; 
                if (s > 100) s = 100;

                if (s > best) best = s;
            }

            ctx.yakuMatchScores[YakuType.ChuurenPoutou] = best;
        }

        private static MahjongID GetId(int suit, int num)
        {
            // Adds num-1 to the first ID of suit 0, 1 or 2, so numbers 1 to 9 map onto consecutive
            // IDs; any other suit gives NONE.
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
