/*
 * Scores how close the hand is to tanyao, from 0 to 100. If any called meld holds a tile that
 * MahjongID_EX.IsTerminal accepts, the score is 0 at once. Otherwise each split plan starts from
 * its calls and gains or loses points for its head, sets, partials and leftover tiles, depending
 * on whether they hold such tiles. The best clamped plan is stored.
 */
using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers._01_OneHan;

/// <summary>
/// 断幺九（Tanyao）YakuAnalyzer单注册工具类
/// 只要任一副露含幺九牌即 0（短路）
/// </summary>
internal static class TanyaoYakuMatchProcessor
{
    public static void Run(CalcContext calcContext)
    {
        // 只要任一副露出现幺九牌 → 0
        if (calcContext.fuLouList != null)
        {
            foreach (var face in calcContext.fuLouList)
            {
                // 1. 断策略
                if (face.tiles.Any(pai => MahjongID_EX.IsTerminal(pai.ToID())))
                {
                    calcContext.yakuMatchScores[YakuType.Tanyao] = 0;
                    return;                 // 立刻短路
                }
            }
        }

        // If splitResultEx is empty, the stored score stays 0.
        int best = 0;

        foreach (var plan in calcContext.splitResultEx)
        {
            // Calls that reach this point are free of those tiles, so each counts like a clean
            // set. The count comes from fuLouCount, not from the list.
            int s = calcContext.fuLouCount * 23;  // 副露，吃碰明杠开杠 // 一面子 23

            // 3. 头费
            if (plan.IsHasHead())
            {
                if (MahjongID_EX.IsTerminal(plan.GetHead())) s -= 10;  // 雀头为幺九 -10
                else s += 13;
            }

            // 4. 面子费
            foreach (var mSt in plan.faceList)
            {
                if (ContainsYaoJiuZi(mSt))
                {
                    s -= 20;
                }
                else
                {
                    s += 23;
                }
            }

            // 5. 搭子费
            foreach (var bSt in plan.daziList)
            {
                if (ContainsYaoJiuZi(bSt)) s -= 8;
                else s += 11;
            }

            // 6. 余牌
            var pure = plan.remainTileStack.ConvertToIDList();
            // Leftover tiles weigh little: +2 for each clean one and -1 otherwise, so four clean
            // leftovers add 8.
            foreach (var id in pure)
            {
                if (MahjongID_EX.IsTerminal(id)) s -= 1;
                else s += 2;
            }

            // 7. 安全阈值：负分不生效
            if (s < 0) s = 0;

            // The score is clamped to 0..100. For example, 2 melds (46) plus 2 clean sets (46)
            // plus a clean head (13) give 105, which counts as 100.
            if (s > 100) s = 100;
            if (s > best) best = s;
        }

        calcContext.yakuMatchScores[YakuType.Tanyao] = best;
    }

    // 工具：TileStackEx 内是否包含幺九牌
    private static bool ContainsYaoJiuZi(TileStackEx stack)
        => stack.ConvertToIDList().Any(id => MahjongID_EX.IsTerminal(id));
}
