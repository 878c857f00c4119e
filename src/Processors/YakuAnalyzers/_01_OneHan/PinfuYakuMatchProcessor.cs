/*
 * Scores how close a closed hand is to pinfu, from 0 to 100, and an open hand scores 0. Each split
 * plan gains or loses points for its head, its finished sets and its partials. The best plan after
 * clamping is stored, and it stays 0 when there are no plans.
 */
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers._01_OneHan;

/// <summary>
/// 平和（Pinfu）YakuAnalyzer单注册工具类
/// 门前清专属：非役牌雀头、顺子、两面搭子为高分
/// </summary>
internal static class PinfuYakuMatchProcessor
{
    public static void Run(CalcContext calcContext)
    {
        if (!calcContext.isMenQianQing)
        {
            calcContext.yakuMatchScores[YakuType.Pinfu] = 0;
            return;
        }

        // Every plan's score is clamped to 0..100. Four runs (92) plus a non-yakuhai head (14)
        // would make 106 and count as 100.
        int best = 0;
        foreach (var plan in calcContext.splitResultEx)
        {
            // Worked example: a yakuhai or missing head (-10), two runs (+46) and an edge partial
            // (-10) give 26.
            int single = 0;

            // 条件A: 有雀头且不是役牌 → +14
            if (plan.IsHasHead() &&
                !calcContext.yakuPaiList.Contains(plan.GetHead()))
            {
                single += 14;
            } else
            {
                // 无雀头或雀头是役牌 → -10
                single += -10;
            }

            // 条件B: 面子
            foreach (var fc in plan.faceList)
            {
                if (fc.IsShunZi()) single += 23;       // 最终牌型的顺子
                else if (fc.IsKeZi()) single += -10; // 最终牌型的刻子
            }

            // 条件C: 剩余牌型的搭子
            foreach (var dz in plan.daziList)
            {
                single += CalcWaitScore(dz);
            }

            if (single < 0) single = 0;
            if (single > 100) single = 100;
            if (single > best) best = single;
        }
        calcContext.yakuMatchScores[YakuType.Pinfu] = best;
    }

    /// <summary>
    /// Only a two-sided partial helps this yaku. Edge, closed and pair partials each cost 10, and
    /// any other type adds nothing.
    /// </summary>
    private static int CalcWaitScore(TileStackEx dazi) => dazi.GetDaziType() switch
    {
        TileStackEx.StackDaziType.两面搭子 => 19, // 两面听牌
        TileStackEx.StackDaziType.边张搭子 => -10, // 单面听牌
        TileStackEx.StackDaziType.嵌张搭子 => -10, // 单面听牌
        TileStackEx.StackDaziType.对子 => -10,  // 对子
        _ => 0
    };
}
