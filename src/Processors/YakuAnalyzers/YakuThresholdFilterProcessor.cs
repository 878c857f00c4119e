/*
 * Keeps, in their original order, the yaku whose match score reaches their YakuThresholds value;
 * e.g. against a threshold of 60, a score of 59 is dropped and 60 is kept.
 */
using System.Collections.Generic;
using MahjongAI.Config;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers
{
    static class YakuThresholdFilterProcessor
    {
        public static void Run(CalcContext ctx)
        {
            var filteredList = new List<YakuType>();
            foreach (var yakuType in ctx.yakuList)
            {
                int matchScore = ctx.yakuMatchScores[yakuType];
                int threshold = YakuThresholds.Get(yakuType);
                if (matchScore < threshold) continue;
                filteredList.Add(yakuType);
            }
            ctx.yakuList = filteredList;
        }
    }
}
