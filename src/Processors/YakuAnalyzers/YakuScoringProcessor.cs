using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers
{
    static class YakuScoringProcessor
    {
        public static void Run(CalcContext ctx)
        {
            var yakuList = ctx.yakuList;

            // 逐个计算役种匹配分
            // Scorers write into ctx; this loop reads yakuList by index, so a scorer must not
            // change that list.
            for (int i = 0; i < yakuList.Count; ++i)
                YakuScoreRegistry.Evaluate(yakuList[i], ctx);
        }
    }
}
