/*
 * Scores, from 0 to 100, progress toward a closed hand holding every kind in YAOJIU_ZI_PAI plus a
 * pair of one of them, and writes the score under KokushiMusou. An open hand gives 0, and so does
 * any kind with no copy in hand or pool. Otherwise each kind adds 8 if held or 2 if only in the
 * pool, and the single best pair-line value is added. All kinds held with a pair give 100.
 */
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using MahjongAI.Tool;
using static MahjongAI.StandardMahjong.MahjongID_EX;
using static MahjongAI.StandardMahjong.MahjongID_Set;

namespace MahjongAI.Processors.YakuAnalyzers._05_Yakuman
{
    /// <summary>
    /// [风暴过滤器系统 V2.0] 国士无双 (_05_Yakuman)
    /// </summary>
    internal static class KokushiMusouYakuMatchProcessor
    {

        /// <summary>
        /// Example with thirteen kinds: eleven held (88), two missing but in the pool (4) and one
        /// pair (5) give 97; all thirteen held without a pair give 104 plus up to 2, which is
        /// clamped to 100.
        /// </summary>
        private const int C_HAVE = 8;
        private const int C_MISS_POOL = 2;
        private const int P_FORMED = 5;
        private const int P_NEAR = 2;
        private const int P_FAR = 0;

        public static void Run(CalcContext ctx)
        {
            // 必须门清
            if (!ctx.isMenQianQing || ctx.fuLouCount > 0)
            {
                ctx.yakuMatchScores[YakuType.KokushiMusou] = 0;
                return;
            }

            var targetIDs = MahjongID_Set.YAOJIU_ZI_PAI;
            
            // 死牌检验（某种幺九牌手牌与牌河剩余合计为 0 时）
            foreach (var id in targetIDs)
            {
                int hCount = ctx.handTileStackEx.GetTileCount(id);
                int pCount = ctx.yuPaiMap[id];
                // A kind with no copy in hand and none in the pool can no longer be collected.
                if ((hCount + pCount) == 0)
                {
                    ctx.yakuMatchScores[YakuType.KokushiMusou] = 0;
                    return;
                }
            }

            int corePts = 0;        // 种类得分
            bool allPresent = true; // 13 种是否全部持有
            bool hasPair = false; // 是否已有对子
            int bestPairScore = 0; // 最佳雀头候选分

            foreach (var id in targetIDs)
            {
                int hCount = ctx.handTileStackEx.GetTileCount(id);
                int pCount = ctx.yuPaiMap[id];

                if (hCount >= 1) // 已持有该种类
                {
                    corePts += C_HAVE;
                    // Any held kind with two or more copies sets hasPair.
                    if (hCount >= 2) hasPair = true; // 已有对子
                }
                else
                {
                    allPresent = false;
                    if (pCount >= 1) corePts += C_MISS_POOL;
                }

                int pairLineScore = 0;
                // Only the best kind counts, so one pair gives 5 however many other kinds are near
                // a pair.
                if (hCount >= 2) pairLineScore = P_FORMED;
                else if (hCount == 1 && pCount >= 1) pairLineScore = P_NEAR;
                else if (hCount == 0 && pCount >= 2) pairLineScore = P_FAR;

                if (pairLineScore > bestPairScore)
                    bestPairScore = pairLineScore;
            }

            int finalScore = 0;
            
            // 13 种齐全且有对子：满分
            if (allPresent && hasPair) 
            {
                finalScore = 100;
            }
            else
            {
                // 截断到 0~100
                finalScore = MathEx.Clamp(corePts + bestPairScore, 0, 100);
            }

            ctx.yakuMatchScores[YakuType.KokushiMusou] = finalScore;
        }
    }
}
