/*
 * Scores, from 0 to 100, progress toward a closed hand holding every kind in YAOJIU_ZI_PAI, and
 * writes the score under Kokushi13. An open hand gives 0, and so does any kind missing from both
 * hand and pool. Each held kind adds 6 and each missing kind still in the pool adds C_MISS_POOL.
 * All kinds held give 100; otherwise the clamped sum is written.
 */
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using MahjongAI.Tool;
using static MahjongAI.StandardMahjong.MahjongID_EX;
using static MahjongAI.StandardMahjong.MahjongID_Set;

namespace MahjongAI.Processors.YakuAnalyzers._06_DoubleYakuman
{
    /// <summary>
    /// [风暴过滤器系统 V2.0] 国士无双十三面 (_06_DoubleYakuman)
    /// </summary>
    internal static class Kokushi13WaitYakuMatchProcessor
    {
        private const int C_HAVE = 6;      // 已持有当前种类
        /// <summary>
        /// At 0, a missing kind adds nothing, so twelve held kinds score 72.
        /// </summary>
        private const int C_MISS_POOL = 0; // 未持有但牌河仍有剩余

        public static void Run(CalcContext ctx)
        {
            // 规则校验：必须门清
            if (!ctx.isMenQianQing || ctx.fuLouCount > 0)
            {
                ctx.yakuMatchScores[YakuType.Kokushi13] = 0;
                return;
            }

            var targetIDs = MahjongID_Set.YAOJIU_ZI_PAI;

            // -------- 硬切牌保护 --------
            foreach (var id in targetIDs)
            {
                int hCount = ctx.handTileStackEx.GetTileCount(id);
                int pCount = ctx.yuPaiMap[id];
                if ((hCount + pCount) == 0)
                {
                    // 某种幺九牌已无法取得
                    ctx.yakuMatchScores[YakuType.Kokushi13] = 0;
                    return;
                }
            }

            int score = 0;
            // Set to false as soon as one kind has no copy in hand; no pair is needed for 100
            // here.
            bool allPresent = true;

            foreach (var id in targetIDs)
            {
                int hCount = ctx.handTileStackEx.GetTileCount(id);
                int pCount = ctx.yuPaiMap[id];

                if (hCount >= 1) // 已持有该种类
                {
                    score += C_HAVE;
                    continue;
                }

                // 未持有该种类
                allPresent = false;

                // 未持有但牌河仍有剩余
                if (pCount >= 1) score += C_MISS_POOL;
            }

            // 13 种全部持有即满分
            int finalScore = allPresent ? 100 : MathEx.Clamp(score, 0, 100);

            ctx.yakuMatchScores[YakuType.Kokushi13] = finalScore;
        }
    }
}
