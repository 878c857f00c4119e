/*
 * Rates Honroutou by two routes and keeps the higher. The first route scores triplet-based splits
 * from splitResultEx. The second, for closed hands only, counts pairs restricted to
 * MahjongID_Set.YAOJIU_ZI_PAI through ChiitoitsuYakuMatchProcessor.ScorePairs. Any Chi meld, or
 * any meld whose first tile fails IsTerminal, sets the score to 0 before either route runs.
 */
using System;
using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers._02_TwoHan
{
    /// <summary>
    /// 混老头（Honroutou）匹配度处理器
    ///
    /// 只能由幺九牌（老头牌、字牌）组成，不能有顺子：
    /// 副露出现吃或非幺九面子即为 0；
    /// 刻子路线：拆分中出现顺子或非幺九刻子则跳过该拆分；四组幺九刻子（含副露）加幺九雀头直接满分，
    /// 否则按副露、刻子、雀头、搭子、散牌加减分；
    /// 七对路线（门前清）：七种幺九对子即满分；
    /// 两条路线取较高者。
    /// </summary>
    internal static class HonroutouYakuMatchProcessor
    {
        private const int TRIPLET_YJ = 22;          // 副露/手牌幺九刻子
        private const int HEAD_PAIR_YJ = 12;        // 幺九雀头
        private const int DAZI_PAIR_YJ = 10;        // 幺九对子搭子
        private const int SINGLE_YJ = 2;            // 幺九散牌
        private const int OTHER_WAIT_PENALTY = -8;  // 顺子搭子 (夹、边、两面)
        private const int NONYJ_PAIR_PEN = -10;     // 非幺九对子
        private const int NONYJ_SINGLE_PEN = -6;    // 非幺九散牌

        public static void Run(CalcContext ctx)
        {
            // 副露必须是幺九牌的碰/杠
            foreach (var face in ctx.fuLouList)
            {
                // Checking only the first tile is enough for pon and kan melds, because all of
                // their tiles are the same kind.
                if (face.type == FaceType.Chi || !face.tiles[0].ToID().IsTerminal())
                {
                    ctx.yakuMatchScores[YakuType.Honroutou] = 0;
                    return;
                }
            }

            int best = 0;
            foreach (var plan in ctx.splitResultEx)
            {
                // 出现顺子或非幺九刻子即跳过该拆分
                if (plan.faceList.Any(f => f.IsShunZi() || !f.GetFirstTile().IsTerminal())) continue;

                // Every face left after the skip is a yaochu triplet, so melds and hand faces are
                // added without further checks.
                int tripletCount = ctx.fuLouCount + plan.faceList.Count;
                bool headYJ = plan.IsHasHead() && plan.GetHead().IsTerminal();

                // 四组幺九刻子加幺九雀头：满分
                if (tripletCount >= 4 && headYJ)
                {
                    best = 100;
                    // 100 is the cap, so no later split can beat it and the loop stops.
                    break;
                }

                // Example: three triplets and a yaochu head give 66 + 12 = 78, and one more yaochu
                // pair shape adds 10 for 88.
                int score = TRIPLET_YJ * tripletCount;
                if (plan.IsHasHead()) score += headYJ ? HEAD_PAIR_YJ : NONYJ_PAIR_PEN;

                foreach (var dz in plan.daziList)
                {
                    // Pair shapes are judged by their tile; any other partial set is a run shape
                    // and always costs 8.
                    if (dz.GetDaziType() == TileStackEx.StackDaziType.对子)
                        score += dz.GetFirstTile().IsTerminal() ? DAZI_PAIR_YJ : NONYJ_PAIR_PEN;
                    else
                        score += OTHER_WAIT_PENALTY;
                }

                foreach (var id in plan.remainTileStack.ConvertToIDList().Distinct())
                    score += id.IsTerminal() ? SINGLE_YJ : NONYJ_SINGLE_PEN;

                best = Math.Max(best, Math.Min(score, 100));
            }

            // 七对路线：只用幺九牌凑七对
            if (ctx.isMenQianQing && ctx.fuLouCount == 0)
                best = Math.Max(best, ChiitoitsuYakuMatchProcessor.ScorePairs(ctx, MahjongID_Set.YAOJIU_ZI_PAI));

            ctx.yakuMatchScores[YakuType.Honroutou] = best;
        }
    }
}
