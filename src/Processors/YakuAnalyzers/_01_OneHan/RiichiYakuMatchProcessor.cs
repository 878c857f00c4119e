/*
 * Scores riichi as 100 for a closed hand and 0 for an open one, without looking at the tiles.
 */
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers._01_OneHan;

/// <summary>
/// 立直（Riichi）YakuAnalyzer单注册工具类
/// 门前清 → 100，否则 0
/// </summary>
internal static class RiichiYakuMatchProcessor
{
    public static void Run(CalcContext calcContext)
    {
        int s = calcContext.isMenQianQing ? 100 : 0;
        calcContext.yakuMatchScores[YakuType.Riichi] = s;
    }
}
