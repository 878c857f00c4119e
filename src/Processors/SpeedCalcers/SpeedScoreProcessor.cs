using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using MahjongAI.Tool;

namespace MahjongAI.Processors.SpeedCalcers;

/// <summary>
/// 速度分（SpeedScore）统一公式
/// speedScore = baseInt + W_MAIN_A * ( EffectiveDrawCount * Q * W_Q )
///              + W_MAIN_V * EffectiveDrawTypeCount
///              + W_IMPR_A * 可摸改良张数
///              + W_IMPR_V * 改良张数种
/// </summary>
internal static class SpeedScoreProcessor
{
    private static readonly int[] BASE_SCORE = new int[]
    // 0听   1听    2听    3听    4听    5听    6听    7听+
{
    63000, 57000, 50000, 42000, 33000, 23000, 12000, 0
};

    // 日麻约定系数
    private const int W_MAIN_A = 100; // 主价值：总摸牌数
    private const int W_MAIN_V = 20;  // 主价值：摸牌种数
    private const int W_Q = 1;   // 质量的主比例
    private const int W_IMPR_A = 3;   // 可摸改良张数 系数
    private const int W_IMPR_V = 1;   // 改良   种数   系数

    public static void Run(CalcContext ctx)
    {
        // Shanten is clamped to 0..7 so it always indexes BASE_SCORE. Seven or more takes base 0.
        int shanten = MathEx.Clamp(ctx.xiangTingShu, 0, 7);

        // 1. 基础阈值
        int baseInt = BASE_SCORE[shanten];

        // 2. 子指标
        int A = ctx.effectiveDrawCount;                           // 有效摸牌张数
        int V = ctx.effectiveDraws.Count;                                 // 有效摸牌种数
        double Q = ctx.unifiedDrawQuality;                                 // 摸牌质量（0-1）

        // For example, A = 20 and Q = 0.5 give 10, which becomes 1000 after W_MAIN_A.
        double contrib = A * Q * W_Q;                                      // *** 主因子之一，用于摸牌总数 ***
        // When the hand is ready, improvement draws add nothing.
        int iA = (shanten == 0) ? 0 : ctx.improveDrawCount;           // 可摸改良张数
        int iV = (shanten == 0) ? 0 : (ctx.improveDraws?.Count() ?? 0); // 改良摸牌种数

        // Base steps are 6000 or more apart. Draw terms stay small next to them, so shanten
        // usually decides the order.
        int score = baseInt
                    + (int)(W_MAIN_A * contrib)      // ← 主项之一
                    + W_MAIN_V * V            // 种数
                    + W_IMPR_A * iA           // 改良张数
                    + W_IMPR_V * iV;          // 改良種数

        ctx.speedScore = score;
    }
}
