/*
 * Picks the sub-yaku for the current tile strategy. Each candidate from StrategySubYakuRegistry is
 * evaluated into ctx.yakuMatchScores and scored as its match score plus its han value, and the
 * highest wins. Because the test is a strict greater-than, a tie keeps the earlier entry. A
 * missing or empty list sets ctx.subYaku to null.
 */
using MahjongAI.Config;
using MahjongAI.MahjongContext;
using MahjongAI.Processors.YakuAnalyzers;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.SelectTile;

/// <summary>
/// 子役（SubYaku）选择工具类
/// </summary>
internal static class SubYakuSelectorProcessor
{
    public static void Run(CalcContext ctx)
    {
        var list = StrategySubYakuRegistry.Get(ctx.tileStrategy);
        if (list == null || list.Count == 0)
        {
            ctx.subYaku = null;
            return;
        }

        YakuType? best = null;
        int bestScore = int.MinValue;

        foreach (var yaku in list)
        {
            // 1. 计算该子役的匹配分，写入 ctx.yakuMatchScores
            YakuScoreRegistry.Evaluate(yaku, ctx);

            // 2. 匹配分 + 番数
            int raw = ctx.yakuMatchScores[yaku] + YakuFanShuRegistry.GetFanShu(yaku);

            if (raw > bestScore)
            {
                bestScore = raw;
                best = yaku;
            }
        }

        ctx.subYaku = best;
    }
}
