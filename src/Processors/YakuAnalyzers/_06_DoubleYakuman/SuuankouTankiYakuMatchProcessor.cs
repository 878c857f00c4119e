/*
 * Scores, from 0 to 100, progress toward four concealed triplets with a single-tile wait, and
 * writes the score under SuuankouTanki. The hand must be flagged closed, and the meld tile IDs
 * from GetConcealedKongIDs are taken as triplets already held. For each split plan, the hand
 * triplets are added, the missing count is filled from the best-scoring kinds in STANDARD_PAI, and
 * the best wait tile outside the chosen triplets is added. The best capped sum is kept, and four
 * held triplets with a held wait tile give 100.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using static MahjongAI.StandardMahjong.MahjongID_EX;
using static MahjongAI.StandardMahjong.MahjongID_Set;

namespace MahjongAI.Processors.YakuAnalyzers._06_DoubleYakuman
{
    /// <summary>
    /// [风暴过滤器系统 V2.0] 四暗刻单骑 (_06_DoubleYakuman)
    /// </summary>
    internal static class SuuankouTankiYakuMatchProcessor
    {
        // 已成暗刻
        private const int TRIPLET_FORMED = 23;
        private const int T_2P1 = 10; // 手牌2张 牌河1张
        private const int T_1P2 = 3;  // 手牌1张 牌河2张
        private const int T_0P3 = 1;  // 手牌0张 牌河3张

        // 单骑等待牌
        private const int TANKI_1P1 = 3; // 手牌1张 牌河1张
        private const int TANKI_0P2 = 1; // 手牌0张 牌河2张

        public static void Run(CalcContext ctx)
        {
            // 第一重：必须门清
            if (!ctx.isMenQianQing)
            {
                ctx.yakuMatchScores[YakuType.SuuankouTanki] = 0;
                return;
            }

            // 第二重：获取作为暗杠的核心骨架
            var concealedKongIDs = GetConcealedKongIDs(ctx);

            // 第三重：逐个拆分方案评估，取最高分
            int score = 0;

            foreach (var plan in ctx.splitResultEx)
            {
                // 收集已成的暗刻
                HashSet<MahjongID> handedTriplets = new HashSet<MahjongID>(concealedKongIDs);
                foreach (var face in plan.faceList)
                {
                    if (face.IsKeZi()) handedTriplets.Add(face.GetFirstTile());
                }

                // 还需凑齐的刻子数
                int neededTotal = Math.Max(0, 4 - handedTriplets.Count);
                if (neededTotal > 4) continue;

                // 候选刻子估分
                var candidates = new List<(MahjongID id, int score)>();
                foreach (var id in MahjongID_Set.STANDARD_PAI)
                {
                    // Held kinds are skipped so that one kind cannot fill two slots.
                    if (handedTriplets.Contains(id)) continue;

                    int hCount = ctx.handTileStackEx.GetTileCount(id);
                    int pCount = ctx.yuPaiMap[id];
                    int s = 0;
                    // The first matching case wins; a kind with three in hand that this plan did
                    // not split as a triplet still scores 23 here.
                    if (hCount >= 3) s = TRIPLET_FORMED;
                    else if (hCount >= 2 && pCount >= 1) s = T_2P1;
                    else if (hCount == 1 && pCount >= 2) s = T_1P2;
                    else if (hCount == 0 && pCount >= 3) s = T_0P3;

                    if (s > 0) candidates.Add((id, s));
                }

                // 取分数最高的候选
                if (candidates.Count < neededTotal) continue;
                // Sorts by score, highest first, so the loop below takes the strongest candidates;
                // List.Sort keeps no set order among equal scores.
                candidates.Sort((a, b) => b.score.CompareTo(a.score));

                HashSet<MahjongID> selTriplet = new HashSet<MahjongID>(handedTriplets);

                // 本段内累加值
                int sumS = handedTriplets.Count * TRIPLET_FORMED;
                for (int i = 0; i < neededTotal; i++)
                {
                    selTriplet.Add(candidates[i].id);
                    sumS += candidates[i].score;
                }

                // 寻找不属于所选刻子的单骑等待牌
                int bestTankiExp = 0;
                foreach (var id in MahjongID_Set.STANDARD_PAI)
                {
                    // The wait tile must be a kind outside the chosen triplets.
                    if (selTriplet.Contains(id)) continue;
                    int hCount = ctx.handTileStackEx.GetTileCount(id);
                    int pCount = ctx.yuPaiMap[id];
                    int tankiScore = 0;
                    // Only one in hand with one or more in the pool, or none in hand with two or
                    // more in the pool, score; a kind with two in hand scores 0 here.
                    if (hCount == 1 && pCount >= 1) tankiScore = TANKI_1P1;
                    else if (hCount == 0 && pCount >= 2) tankiScore = TANKI_0P2;
                    if (tankiScore > bestTankiExp) bestTankiExp = tankiScore;
                }

                // 没有可用的单骑牌
                if (bestTankiExp == 0) continue;

                sumS += bestTankiExp;

                // 四暗刻已成且单骑牌在手：满分并提前结束
                if (handedTriplets.Count == 4 && bestTankiExp == TANKI_1P1)
                {
                    score = 100;
                    break;
                }

                // 封顶并保留最佳
                if (sumS > 100) sumS = 100;
                // score starts at 0, so when every plan is skipped, 0 is written.
                if (sumS > score) score = sumS;
            }

            ctx.yakuMatchScores[YakuType.SuuankouTanki] = score;
        }

        /// <summary>
        /// 门清时取各副露（暗杠）的牌 ID
        /// </summary>
        private static IEnumerable<MahjongID> GetConcealedKongIDs(CalcContext ctx)
        {
            // Returns the first tile ID of each meld when the hand is flagged closed and has
            // melds, and an empty array otherwise.
            if (!ctx.isMenQianQing || ctx.fuLouList.Count == 0) return Array.Empty<MahjongID>();
            var ids = new List<MahjongID>(ctx.fuLouList.Count);
            foreach (var f in ctx.fuLouList) ids.Add(f.tiles[0].ToID());
            return ids;
        }
    }
}
