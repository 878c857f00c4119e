/*
 * Seeds the yaku analysis with every YakuType value as a candidate and a match score of 0 for
 * each, so later steps can index yakuMatchScores by any listed yaku.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers
{
    static class YakuInitProcessor
    {
        public static void Run(CalcContext ctx)
        {
            IEnumerable<YakuType> defaultYakuSet = Enum
                .GetValues(typeof(YakuType))
                .Cast<YakuType>();

            ctx.yakuList = defaultYakuSet.ToList();

            // 初始化匹配分数
            ctx.yakuMatchScores = ctx.yakuList.ToDictionary(y => y, _ => 0);
        }
    }
}
