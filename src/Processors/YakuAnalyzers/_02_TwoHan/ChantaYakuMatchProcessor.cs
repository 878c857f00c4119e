/*
 * Rates from 0 to 100 how close the hand is to Chanta and stores the rate in ctx.yakuMatchScores;
 * Junchan reuses Score with honors excluded. Open melds are checked first, and any meld without a
 * qualifying tile ends scoring at 0. Each split in splitResultEx is then scored from its faces,
 * head, partial sets and loose tiles. The best split is kept, and the method returns 100 as soon
 * as a split completes the yaku.
 */
using System;
using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers._02_TwoHan
{
    /// <summary>
    /// 混全带幺九（Chanta）匹配度处理器
    ///
    /// 每组面子与雀头都要带幺九牌（老头牌或字牌），且至少有一组顺子：
    /// 副露中有不带幺九的面子即为 0；
    /// 逐拆分计分取最高：副露/手牌带幺面子 +22，不带幺面子 -20；
    /// 幺九雀头 +12，否则 -10；
    /// 带幺搭子（含 23、78 这种能变成 123、789 的两面）+10，其他搭子 -8；
    /// 幺九散牌 +2/种，其他散牌 -2/种；
    /// 没有任何顺子 -10；四组带幺面子加幺九雀头且有顺子即满分。
    /// 纯全带幺九（Junchan）按同一规则计分，只是字牌不算幺九。
    /// </summary>
    internal static class ChantaYakuMatchProcessor
    {
        private const int SET_YJ = 22;              // 带幺面子
        private const int SET_NONYJ_PEN = -20;      // 不带幺面子
        private const int HEAD_YJ = 12;             // 幺九雀头
        private const int HEAD_NONYJ_PEN = -10;     // 非幺九雀头
        private const int DAZI_YJ = 10;             // 带幺搭子
        private const int DAZI_NONYJ_PEN = -8;      // 其他搭子
        private const int SINGLE_YJ = 2;            // 幺九散牌
        private const int SINGLE_NONYJ_PEN = -2;    // 其他散牌
        private const int NO_SHUN_PEN = -10;        // 没有顺子

        public static void Run(CalcContext ctx)
        {
            ctx.yakuMatchScores[YakuType.Chanta] = Score(ctx, true);
        }

        /// <summary>
        /// allowHonor = false 时字牌不算幺九（纯全带幺九）
        /// </summary>
        internal static int Score(CalcContext ctx, bool allowHonor)
        {
            // A tile qualifies only if IsTerminal holds; when allowHonor is false honors are
            // rejected too, which is the Junchan rule.
            bool IsYJ(MahjongID id) => id.IsTerminal() && (allowHonor || !id.IsHonor());
            bool HasYJ(TileStackEx stack) => stack.ConvertToIDList().Any(IsYJ);

            // 副露必须带幺九
            if (ctx.fuLouList.Any(f => !f.tiles.Any(no => IsYJ(no.ToID())))) return 0;
            // Only a Chi meld counts as a run; pon and kan melds never satisfy the run
            // requirement.
            bool meldShun = ctx.fuLouList.Any(f => f.type == FaceType.Chi);

            int best = 0;
            foreach (var plan in ctx.splitResultEx)
            {
                int yjFaces = plan.faceList.Count(HasYJ);
                // Every meld has already passed the check above, so each one counts as a
                // qualifying set.
                int yjSets = ctx.fuLouCount + yjFaces;
                bool hasShun = meldShun || plan.faceList.Any(f => f.IsShunZi());
                bool headYJ = plan.IsHasHead() && IsYJ(plan.GetHead());

                // 四组带幺面子加幺九雀头且有顺子：满分
                if (yjSets >= 4 && headYJ && hasShun) return 100;

                // Melds earn the bonus, but only hand faces can be penalised. Example: one meld,
                // two qualifying faces and one plain face give 22*3 - 20 = 46 before the head is
                // added.
                int score = SET_YJ * yjSets + SET_NONYJ_PEN * (plan.faceList.Count - yjFaces);
                if (plan.IsHasHead()) score += headYJ ? HEAD_YJ : HEAD_NONYJ_PEN;

                foreach (var dz in plan.daziList)
                {
                    int num = dz.GetFirstTile().GetNum();
                    // A ryanmen starting on 2 or 7 (23, 78) can still become 123 or 789, so it
                    // qualifies even though it holds no terminal yet.
                    bool toYJ = HasYJ(dz) ||
                        (dz.GetDaziType() == TileStackEx.StackDaziType.两面搭子 && (num == 2 || num == 7));
                    score += toYJ ? DAZI_YJ : DAZI_NONYJ_PEN;
                }

                // Loose tiles count once per kind, so a duplicated kind adds or subtracts only 2.
                foreach (var id in plan.remainTileStack.ConvertToIDList().Distinct())
                    score += IsYJ(id) ? SINGLE_YJ : SINGLE_NONYJ_PEN;

                if (!hasShun) score += NO_SHUN_PEN;

                // best starts at 0, so a split with a negative total never lowers the result, and
                // each split is capped at 100.
                best = Math.Max(best, Math.Min(score, 100));
            }
            return best;
        }
    }
}
