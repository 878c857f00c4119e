/*
 * Rates Ryanpeikou for closed hands only and keeps the best split in splitResultEx. Within a
 * split, runs are grouped by their first tile, and each two identical runs make one peikou. Two
 * peikou give 100 at once. Otherwise the score adds partial credit for unmatched runs that could
 * still be duplicated and for partial sets that fit inside an existing run.
 */
using System;
using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers._03_ThreeHan
{
    /// <summary>
    /// 二杯口（Ryanpeikou）匹配度处理器
    ///
    /// 门前清限定（有副露即 0）：两种不同的顺子各两组，即一杯口两次。
    /// 逐拆分计分取最高：
    /// - 同一顺子已有两组：+40/对，已有两对即满分
    /// - 只有一组、且三张牌（手牌 + 余牌）都还能凑到 2 张的顺子：+15/组（只计还缺的对数）
    /// - 被拆分中顺子包含的搭子（可补成同一顺子）：+8/个
    /// </summary>
    internal static class RyanpeikouYakuMatchProcessor
    {
        private const int PEIKOU_FORMED = 40;   // 已成一杯口
        private const int SHUN_SINGLE = 15;     // 单组顺子（还能重复）
        private const int DAZI_IN_SHUN = 8;     // 可补成同一顺子的搭子
        private const int PEIKOU_NEED = 2;      // 两组一杯口

        public static void Run(CalcContext ctx)
        {
            if (!ctx.isMenQianQing || ctx.fuLouCount > 0)
            {
                ctx.yakuMatchScores[YakuType.Ryanpeikou] = 0;
                return;
            }

            int best = 0;
            foreach (var plan in ctx.splitResultEx)
            {
                var shunGroups = plan.faceList.Where(f => f.IsShunZi()).GroupBy(f => f.GetFirstTile()).ToList();

                // A group of three identical runs counts as one peikou, since 3 / 2 = 1.
                int peikou = shunGroups.Sum(g => g.Count() / 2);
                if (peikou >= PEIKOU_NEED)
                {
                    best = 100;
                    break;
                }

                // 单组顺子：三张牌都还能凑到 2 张才算
                int single = shunGroups.Count(g => g.Count() % 2 == 1 &&
                    g.First().ConvertToIDList().All(id => ctx.handTileStackEx.GetTileCount(id) + ctx.yuPaiMap[id] >= 2));

                int dazi = plan.daziList.Count(d => shunGroups.Any(g => g.First().IsContain(d)));

                // Singles only fill peikou slots that are still missing. Example: one peikou and
                // two eligible singles give 40 + 15*min(2, 1) = 55.
                int score = PEIKOU_FORMED * peikou + SHUN_SINGLE * Math.Min(single, PEIKOU_NEED - peikou) + DAZI_IN_SHUN * dazi;
                best = Math.Max(best, Math.Min(score, 100));
            }

            ctx.yakuMatchScores[YakuType.Ryanpeikou] = best;
        }
    }
}
