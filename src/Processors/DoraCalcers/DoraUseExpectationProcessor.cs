/*
 * Estimates how much dora value the current hand can use and stores it in
 * CalcContext.doraUseExpectation. It first turns the indicators into a dora-to-multiplier table.
 * Meld tiles are counted at full weight, and the best-scoring split in splitResultEx is added.
 * Each red dora tile in hand then adds the highest weight of any segment that holds its ID. It
 * requires globalGameData, fuLouList, splitResultEx and handPais to be filled by earlier stages,
 * because nulls there throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.DoraCalcers
{
    /// <summary>
    /// 计算出拥有的宝牌以及碰杠副露里包含的宝牌数 + 手牌拆分后面子/搭子/孤张里的宝牌期望，写入 CalcContext.doraUseExpectation。
    /// 面子/对子：权重 1.0；搭子：0.8；孤张：0.5；副露/红宝牌累加。
    /// </summary>
    internal static class DoraUseExpectationProcessor
    {
        /// <summary>权重：面子(刻子/顺子/对子)、搭子、孤张。</summary>
        private const double W_MENTSU = 1.0;
        private const double W_PAIR = 1.0;
        private const double W_TAATSU = 0.8;
        private const double W_SINGLE = 0.5;

        public static void Run(CalcContext ctx)
        {
            // For example, indicators WAN_9 and WAN_9 give {WAN_1: 2}, so each WAN_1 counts twice.
            var doraMul = BuildRegularDoraMultiset(ctx);

            // ---------- A. 副露中的宝牌（常量，无论切什么都保留） ----------
            var fuLouIds = FlattenFuLouIDs(ctx.fuLouList);
            // A pon of three WAN_1 with multiplier 2 adds 3*2*1.0 = 6.
            double doraCount = CountTilesWithMultiplier(fuLouIds, doraMul, W_MENTSU);

            var fuLouNos = FlattenFuLouTileNos(ctx.fuLouList);
            // Red tiles are found by tile number. Each one adds a flat 1.0, whatever the
            // multiplier.
            double redCount = fuLouNos.Count(n => MahjongNoEx.IsRedDora(n)) * W_MENTSU;

            var splits = ctx.splitResultEx;
            // The value starts at 0, so an empty split list adds nothing to the total.
            double maxSplitDora = 0.0;
            foreach (var split in splits)
            {
                double s = 0.0;
                if (split.IsHasHead()) s += SumStackWeighted(split.head, doraMul, W_PAIR);
                foreach (var face in split.faceList) s += SumStackWeighted(face, doraMul, W_MENTSU);
                foreach (var daZi in split.daziList) s += SumStackWeighted(daZi, doraMul, W_TAATSU);
                if (split.remainTileStack != null) s += SumStackWeighted(split.remainTileStack, doraMul, W_SINGLE);
                // The splits are different ways to read the same hand, so only the best one is
                // kept rather than their sum. For example, if two WAN_1 (multiplier 1) are a pair
                // in one split, that split scores 2*1*1.0 = 2.0. In another split where they are
                // singles, it scores 2*0.5 = 1.0. The result is 2.0.
                if (s > maxSplitDora) maxSplitDora = s;
            }
            doraCount += maxSplitDora;

            // ---------- B. 红宝牌在手牌中的特殊处理 ----------
            // 每张红宝牌按其所在拆分段（对子/面子/搭子/孤张）的最大权重累加。
            var handPaiList = ctx.handPais;
            // Red tiles are picked out by number and then converted to IDs, because segments are
            // matched by ID.
            var handRedIds = handPaiList
                .Where(n => MahjongNoEx.IsRedDora(n))
                .Select(n => MahjongID_EX.ToID(n))
                .ToList();

            foreach (var redId in handRedIds)
            {
                double contributionForThisRed = 0.0;
                // This takes the maximum over every split and segment, so it can come from a
                // different split than the one chosen above. Matching is by ID, so a non-red tile
                // of the same ID in a segment also counts as a match.
                foreach (var split in splits)
                {
                    if (split.IsHasHead() && split.head.ContainsID(redId))
                        contributionForThisRed = Math.Max(contributionForThisRed, W_PAIR);
                    if (split.faceList.Any(st => st.ContainsID(redId)))
                        contributionForThisRed = Math.Max(contributionForThisRed, W_MENTSU);
                    if (split.daziList.Any(st => st.ContainsID(redId)))
                        contributionForThisRed = Math.Max(contributionForThisRed, W_TAATSU);
                    if (split.remainTileStack != null && split.remainTileStack.ContainsID(redId))
                        contributionForThisRed = Math.Max(contributionForThisRed, W_SINGLE);
                }

                // 防御：如果该红宝牌在任何 split 中都没匹配到，至少算一个孤张价值
                if (contributionForThisRed <= 0)
                    contributionForThisRed = W_SINGLE;

                // For example, a red five inside a taatsu in one split and left as a single in
                // another adds 0.8. Two red tiles with the same ID each add their own value.
                redCount += contributionForThisRed;
            }

            // ---------- C. 主链：基于副露常量 + 拆分期望 ----------
            ctx.doraUseExpectation = doraCount + redCount;
        }

        // ============================================================
        //   宝牌乘数表：宝牌ID -> 对应指示牌出现次数
        // ============================================================
        private static Dictionary<MahjongID, int> BuildRegularDoraMultiset(CalcContext ctx)
        {
            // Repeated indicators for the same dora raise its multiplier instead of adding a
            // second entry.
            var doraMul = new Dictionary<MahjongID, int>();
            var doraShowList = ctx.globalGameData.doraShowPaiList;
            foreach (int sn in doraShowList)
            {
                var indID = MahjongID_EX.ToID(sn);
                var doraID = IndicatorToDora(indID);
                // A NONE result is skipped, so it never enters the table.
                if (doraID == MahjongID.NONE) continue;
                doraMul[doraID] = doraMul.TryGetValue(doraID, out int existing) ? existing + 1 : 1;
            }
            return doraMul;
        }

        /// <summary>
        /// 宝牌确定法则：指示牌 → 宝牌。
        /// </summary>
        private static MahjongID IndicatorToDora(MahjongID ind)
        {
            // Within each suit 9 wraps to 1. Winds cycle east, south, west, north and back to
            // east, and dragons cycle among themselves. Every other tile takes the next enum
            // value, for example WAN_3 gives WAN_4.
            return ind switch
            {
                MahjongID.WAN_9         => MahjongID.WAN_1,
                MahjongID.BING_9         => MahjongID.BING_1,
                MahjongID.TIAO_9         => MahjongID.TIAO_1,
                MahjongID.FENG_DONG      => MahjongID.FENG_NAN,
                MahjongID.FENG_NAN       => MahjongID.FENG_XI,
                MahjongID.FENG_XI        => MahjongID.FENG_BEI,
                MahjongID.FENG_BEI       => MahjongID.FENG_DONG,
                MahjongID.SANYUAN_BAI    => MahjongID.SANYUAN_FA,
                MahjongID.SANYUAN_FA     => MahjongID.SANYUAN_ZHONG,
                MahjongID.SANYUAN_ZHONG  => MahjongID.SANYUAN_BAI,
                _                        => ind + 1,
            };
        }

        // ---------- 权重求和 / 计数辅助 ----------

        private static double SumStackWeighted(TileStackEx stack, Dictionary<MahjongID, int> doraMul, double w)
        {
            // Loops over the dora table, not the stack. For example, two BING_1 in a taatsu with
            // multiplier 1 give 2*1*0.8 = 1.6.
            double sum = 0.0;
            foreach (var kv in doraMul)
            {
                var id = kv.Key;
                int mul = kv.Value;
                int cnt = stack.GetTileCount(id);
                if (cnt > 0)
                    sum += cnt * mul * w;
            }
            return sum;
        }

        private static double CountTilesWithMultiplier(IEnumerable<MahjongID> tiles, Dictionary<MahjongID, int> doraMul, double w)
        {
            // A null sequence counts as zero dora.
            if (tiles == null) return 0.0;
            double sum = 0.0;
            foreach (var id in tiles)
            {
                if (doraMul.TryGetValue(id, out int mul))
                    sum += mul * w;
            }
            return sum;
        }

        /// <summary>
        /// Face tiles are tile numbers, so they are converted to IDs for the dora table lookup.
        /// </summary>
        private static List<MahjongID> FlattenFuLouIDs(List<Face> fuLouList)
        {
            return fuLouList.SelectMany(f => f.tiles.Select(no => MahjongID_EX.ToID(no))).ToList();
        }

        /// <summary>
        /// Raw numbers are kept so red tiles can still be told apart.
        /// </summary>
        private static List<int> FlattenFuLouTileNos(List<Face> fuLouList)
        {
            return fuLouList.SelectMany(f => f.tiles).ToList();
        }
    }
}
