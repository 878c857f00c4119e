using MahjongAI.MahjongContext;
using MahjongAI.Processors.YakuAnalyzers._01_OneHan;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers
{
    static class YakuScoringProcessor
    {
        public static void Run(CalcContext ctx)
        {
            var yakuMatchers = ctx.yakuList;

            // 逐个计算役种匹配分
            int initIMatch;
            // Scorers write into ctx; this loop reads yakuList by index, so a scorer must not
            // change that list.
            for (initIMatch = 0; initIMatch < yakuMatchers.Count; ++initIMatch)
                YakuScoreRegistry.Evaluate(yakuMatchers[initIMatch], ctx);
        }
    }
}
