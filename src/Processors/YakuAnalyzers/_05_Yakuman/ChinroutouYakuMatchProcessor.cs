/*
 * Scores, from 0 to 100, how close the hand is to being made only of terminal-number triplets and
 * a terminal-number pair, and writes the score to ctx.yakuMatchScores under Chinroutou. Melds are
 * checked first: a Chi, or a meld whose first tile is not a numeric terminal, ends the run with 0.
 * Each split plan in ctx.splitResultEx is then scored on its own, starting from the meld points.
 * The best clamped plan score is kept, and a plan with four terminal triplets in total plus a
 * terminal head sets 100 at once.
 */
using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using static MahjongAI.StandardMahjong.MahjongID_EX;

namespace MahjongAI.Processors.YakuAnalyzers._05_Yakuman
{
    /// <summary>
    /// [风暴系统法则] 清老头处理器
    /// 
    /// 副露出现吃或非老头牌即为 0；
    /// 拆分中出现顺子或非老头刻子则跳过该拆分；
    /// 四组老头刻子加老头雀头直接满分，否则按雀头、搭子、散牌加减分。
    /// </summary>
    internal static class ChinroutouYakuMatchProcessor
    {
        /// <summary>
        /// Positive weights reward terminal-number parts and negative ones penalise the rest; a
        /// plan score is their plain sum, so two exposed terminal triplets, one hand triplet and a
        /// terminal head give 24+24+24+12 = 84 before partial sets and single tiles are added.
        /// </summary>
        private const int FULOU_TRIPLET_YJ = 24;   // 副露老头刻子
        private const int HAND_TRIPLET_YJ = 24;   // 手牌老头刻子
        private const int HEAD_PAIR_YJ = 12;   // 老头雀头
        private const int DAZI_PAIR_YJ = 12;   // 老头对子搭子
        private const int SINGLE_YJ = 3;   // 老头散牌
        private const int OTHER_WAIT_PENALTY = -8;   // 其他搭子 (夹、边、两面)
        private const int NONYJ_PAIR_PEN = -10;  // 非老头对子
        private const int NONYJ_SINGLE_PEN = -6; // 非老头散牌

        public static void Run(CalcContext ctx)
        {
            // 副露必须是老头牌的碰/杠
            int fuLouYaoScore = 0;
            int fuLouYaoCount = 0;
            foreach (var face in ctx.fuLouList)
            {
                if (face.type == FaceType.Chi)
                {
                    ctx.yakuMatchScores[YakuType.Chinroutou] = 0;
                    return;
                }

                // A meld is judged by its first tile only.
                var faceID = face.tiles[0].ToID();
                if (!IsNumericTerminal(faceID))
                {
                    ctx.yakuMatchScores[YakuType.Chinroutou] = 0;
                    return;
                }
                // These meld points and this count seed every plan below, so melds are counted
                // once however many plans there are.
                fuLouYaoScore += FULOU_TRIPLET_YJ;
                fuLouYaoCount++;
            }

            int bestScore = 0;

            foreach (var plan in ctx.splitResultEx)
            {
                // 出现顺子或非老头刻子即跳过该拆分
                bool hasSequence = false;
                int score = fuLouYaoScore;  // 从副露得分开始计数
                int handYaoCount = 0;   // 手牌老头刻子数

                foreach (var face in plan.faceList)
                {
                    if (face.IsShunZi())
                    {
                        hasSequence = true;
                        break;
                    }
                    if (face.IsKeZi())
                    {
                        var faceID = face.GetFirstTile();
                        // A non-terminal triplet sets the same flag as a sequence, so it discards
                        // the plan in the same way.
                        if (!IsNumericTerminal(faceID))
                        {
                            hasSequence = true;
                            break;
                        }
                        score += HAND_TRIPLET_YJ;
                        handYaoCount++;
                    }
                }

                if (hasSequence) continue;

                // 四组老头刻子加老头雀头：满分
                if (plan.IsHasHead())
                {
                    var headID = plan.head.GetFirstTile();
                    if (IsNumericTerminal(headID))
                    {
                        int totalTriplets = fuLouYaoCount + handYaoCount;
                        // Meld and hand triplets are added together, so one exposed and three hand
                        // triplets also reach 100; returning skips every later plan.
                        if (totalTriplets >= 4)
                        {
                            ctx.yakuMatchScores[YakuType.Chinroutou] = 100;
                            return;
                        }
                    }
                }

                // 雀头
                if (plan.IsHasHead())
                {
                    var headID = plan.head.GetFirstTile();
                    // Reaching here with a terminal head means fewer than four triplets were
                    // found; the head then adds 12, and a non-terminal head subtracts 10.
                    score += IsNumericTerminal(headID) ? HEAD_PAIR_YJ : NONYJ_PAIR_PEN;
                }

                foreach (var ts in plan.daziList)
                {
                    var dzID = ts.GetFirstTile();
                    // A pair partial set is scored as a pair; every other partial set counts as a
                    // sequence wait.
                    if (ts.GetDaziType() == TileStackEx.StackDaziType.对子)  // 非顺子搭子 → 对子
                    {
                        score += IsNumericTerminal(dzID) ? DAZI_PAIR_YJ : NONYJ_PAIR_PEN;
                    }
                    else
                    {
                        // 顺子搭子 (边 / 夹 / 两面) 是常规听牌
                        score += OTHER_WAIT_PENALTY;
                    }
                }

                // 散牌扫描
                foreach (var id in plan.remainTileStack.ConvertToIDList().Distinct())
                {
                    score += IsNumericTerminal(id) ? SINGLE_YJ : NONYJ_SINGLE_PEN;
                }

                // 截断到 0~100 并保留最佳
                if (score < 0) score = 0;
                if (score > 100) score = 100;
                if (score > bestScore) bestScore = score;

                // 已满分，无需再检查其他拆法
                if (bestScore == 100) break;
            }

            // When there are no plans, or every plan was skipped, bestScore is still 0 and 0 is
            // written.
            ctx.yakuMatchScores[YakuType.Chinroutou] = bestScore;
        }

        /// <summary>
        /// True only when IsTerminal holds and IsHonor does not, so honour tiles never pass.
        /// </summary>
        private static bool IsNumericTerminal(MahjongID id)
        {
            return id.IsTerminal() && !id.IsHonor();
        }
    }
}
