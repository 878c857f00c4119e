/*
 * Scores, from 0 to 100, how close the hand is to triplets of all three dragon tiles in
 * SANYUAN_PAI, and writes the score under Daisangen. It gives 0 when two or more melds are not
 * dragon Pon or Kan, or when a dragon is neither formed nor reachable with hand plus pool.
 * Otherwise each dragon adds a weight by how far it has formed. Three formed triplets give 100;
 * otherwise the sum, plus a near-complete bonus, is clamped.
 */
using System;
using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using static MahjongAI.StandardMahjong.MahjongID_EX;
using static MahjongAI.StandardMahjong.MahjongID_Set;

namespace MahjongAI.Processors.YakuAnalyzers._05_Yakuman
{
    internal static class DaisangenYakuMatchProcessor
    {
        private const int FORMED_TRIPLET_SCORE = 34; // 已成刻子
        private const int TIGHT_2_PLUS_1 = 20;       // 2张手牌 + 1张牌河
        private const int TIGHT_1_PLUS_2 = 10;       // 1张手牌 + 2张牌河
        private const int TIGHT_0_PLUS_3 = 3;        // 0张手牌 + 3张牌河
        private const int NEAR_COMPLETE_BONUS = 6;   // 两组已成且第三组接近时的加分

        public static void Run(CalcContext ctx)
        {
            // 非三元牌刻子的副露达到 2 组即无法成立
            int otherFuLouCount = 0;
            foreach (var fuLou in ctx.fuLouList)
            {
                var type = fuLou.type;
                var id = fuLou.tiles[0].ToID();

                // A Chi, or a meld whose first tile is not a dragon, counts as other; one such
                // meld is allowed, and the second returns 0.
                bool isDragonTriplet = type != FaceType.Chi && SANYUAN_PAI.Contains(id);
                if (!isDragonTriplet) otherFuLouCount++;
                if (otherFuLouCount >= 2)
                {
                    ctx.yakuMatchScores[YakuType.Daisangen] = 0;
                    return;
                }
            }

            // --- 逐张评估三元牌 ---
            int fixedTriplets = 0;
            int score = 0;
            bool[] hasTight = new bool[SANYUAN_PAI.Count];

            for (int i = 0; i < SANYUAN_PAI.Count; i++)
            {
                var id = SANYUAN_PAI[i];
                int hCount = ctx.handTileStackEx.GetTileCount(id);
                int pCount = ctx.yuPaiMap[id];
                // A dragon is formed by a non-Chi meld of it or by three or more copies in hand.
                bool isFormed = ctx.fuLouList.Any(f => f.type != FaceType.Chi && f.tiles[0].ToID() == id) || hCount >= 3;

                // 死牌检测：尚未成刻，且手牌加牌河剩余不到 3 张
                if (!isFormed && hCount + pCount < 3)
                {
                    ctx.yakuMatchScores[YakuType.Daisangen] = 0;
                    return;
                }

                if (isFormed)
                {
                    fixedTriplets++;
                    score += FORMED_TRIPLET_SCORE;
                }
                else
                {
                    // 精准估值矩阵
                    if (hCount >= 2 && pCount >= 1)
                    {
                        score += TIGHT_2_PLUS_1;
                        hasTight[i] = true; // 记录接近成刻
                    }
                    else if (hCount == 1 && pCount >= 2) score += TIGHT_1_PLUS_2;
                    else score += TIGHT_0_PLUS_3;
                }
            }

            // 三组均已成刻：满分
            if (fixedTriplets == 3)
            {
                ctx.yakuMatchScores[YakuType.Daisangen] = 100;
            }
            else
            {
                // 两组已成且第三组接近成刻时加分
                if (fixedTriplets == 2 && hasTight.Any(b => b)) score += NEAR_COMPLETE_BONUS;

                if (score < 0) score = 0;
                if (score > 100) score = 100;
                ctx.yakuMatchScores[YakuType.Daisangen] = score;
            }
        }
    }
}
