/*
 * Rates how good the effective draws are, as a number from 0 to 1 stored in
 * ctx.unifiedDrawQuality. A tenpai hand is set to 1.0 at once. Otherwise each effective draw is
 * simulated by rebuilding a context with that tile added and rerunning the split, shanten and
 * effective-draw steps. A draw scores only if it lowers shanten by exactly one, and then by how
 * many draws the new hand has. The result is the average of those scores, weighted by how many of
 * each tile remain in the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.SpeedCalcers;

internal static class UnifiedDrawQualityProcessor
{
    // 各向听数（0~8）对应的有效摸牌张数基准
    private static readonly int[] A_MID = [5, 10, 20, 27, 40, 52, 60, 70, 76];

    // 各向听数（0~8）对应的有效摸牌种数基准
    private static readonly int[] V_MID = [1, 3, 6, 8, 12, 16, 20, 24, 28];

    private const double AScale = 8.0;
    private const double VScale = 6.0;

    // 张数 / 种数 的权重
    private const double W_A = 0.7;
    private const double W_V = 0.3;

    /// <summary>
    /// Dividing a baseline by ln 2 makes each curve below equal 1 - 2^(-count/baseline), so a count
    /// equal to its baseline maps to exactly 0.5.
    /// </summary>
    private const double LN2 = 0.6931471805599453;

    public static void Run(CalcContext ctx)
    {
        double totalW = 0.0;
        double totalQ = 0.0;
        var handIDs = ctx.handIDs;
        var pool = ctx.yuPaiMap;
        int shNow = ctx.xiangTingShu;
        if (shNow == 0)
        {
            // 已听牌，质量定义为最大 1.0
            ctx.unifiedDrawQuality = 1.0;
            return;
        }

        foreach (var t in ctx.effectiveDraws)
        {
            // The remaining count doubles as the weight, so a tile with three left counts three
            // times as much as one with one left.
            int remain = pool[t];
            // Tiles with none left add no weight; if every draw is exhausted, totalW stays 0 and
            // the quality is 0.0.
            if (remain <= 0) continue;

            // 2. 单张摸入质量
            double q = QualityOfSingleDraw(handIDs, ctx, t, shNow);

            // 3. 累加
            totalW += remain;
            totalQ += remain * q;
        }

        // ===== 结果 =====
        ctx.unifiedDrawQuality = totalW > 0 ? totalQ / totalW : 0.0;
    }

    /// <summary>
    /// 摸到 t 张牌后的单步质量
    /// </summary>
    private static double QualityOfSingleDraw(
     List<MahjongID> baseIDs,
     CalcContext srcCtx,
     MahjongID t,
     int shNow)
    {
        // 构造摸入 t 后的新上下文
        var newCtx = new CalcContext
        {
            handIDs = baseIDs.Concat([t]).ToList(),

            isMenQianQing = srcCtx.isMenQianQing,
            fuLouCount = srcCtx.fuLouCount,
            fuLouList = srcCtx.fuLouList,
            tileStrategy = srcCtx.tileStrategy,
            yakuPaiList = srcCtx.yakuPaiList,
            yuPaiMap = srcCtx.yuPaiMap,
            yakuMatchScores = [],
            yakuList = [],
        };
        newCtx.splitResult = srcCtx.splitResult.Copy();
        newCtx.effectiveDraws = srcCtx.effectiveDraws.ToList();
        // The steps run in this order because each reads what the one before wrote: setup, split,
        // shanten, effective draws, then their count. The new context shares the same yuPaiMap and
        // call lists as the source.
        BaseSetupProcessor.Run(newCtx);
        SimpleSplitProcessor.Run(newCtx);
        CalcXiangTingShuProcessor.Run(newCtx);
        CalcEffectiveDrawsProcessor.Run(newCtx);
        CalcEffectiveDrawCountProcessor.Run(newCtx);

        // Draws that leave shanten unchanged, or change it by anything other than one step down,
        // score 0.0.
        int shAfter = newCtx.xiangTingShu;

        // 进步一向听表示有改善的则有质量
        if (shAfter != shNow - 1) return 0.0;

        int A = newCtx.effectiveDrawCount;
        int V = newCtx.effectiveDraws.Count;

        // 下标裁剪到 0~8
        if (shAfter < 0) shAfter = 0;
        if (shAfter > 8) shAfter = 8;

        // For example, at shAfter 1 with A = 10 and V = 3, both margins are 0.5, so qSingle =
        // 0.7·0.5 + 0.3·0.5 = 0.5.
        double scaleA = A_MID[shAfter] / LN2;
        double scaleV = V_MID[shAfter] / LN2;

        // 张数 A、种数 V 各自按指数饱和曲线映射到 0~1
        double marginA = 1.0 - Math.Exp(-(A / scaleA));
        double marginV = 1.0 - Math.Exp(-(V / scaleV));

        double qSingle = W_A * marginA + W_V * marginV;

        // 裁剪到 0~1
        qSingle = qSingle < 0.0 ? 0.0 : (qSingle > 1.0 ? 1.0 : qSingle);

        return qSingle;
    }
}
