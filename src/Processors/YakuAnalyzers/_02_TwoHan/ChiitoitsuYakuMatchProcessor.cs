/*
 * Rates Chiitoitsu progress for closed hands only. It also exposes ScorePairs so that Honroutou
 * can run the same count over yaochu kinds. ScorePairs walks the given kinds and counts formed
 * pairs, singles that can still pair, and kinds that could reach a pair from hand tiles plus their
 * yuPaiMap count.
 */
using System;
using System.Collections.Generic;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using MahjongAI.Tool;

namespace MahjongAI.Processors.YakuAnalyzers._02_TwoHan
{
    /// <summary>
    /// 七对子（Chiitoitsu）匹配度处理器
    ///
    /// 门前清且无副露，否则 0 分；
    /// 七种不同的对子：已成对子 +15/种，还能成对的单张（余牌 ≥ 1）+4/种（最多补足七对）；
    /// 已成对子与还能凑成对子的牌种合计不足 7 种则 0 分；七对已成即满分。
    /// </summary>
    internal static class ChiitoitsuYakuMatchProcessor
    {
        private const int PAIR_FORMED = 15;     // 已成对子
        private const int SINGLE_LIVE = 4;      // 单张，余牌还有
        private const int PAIR_NEED = 7;        // 七对

        public static void Run(CalcContext ctx)
        {
            int score = 0;
            if (ctx.isMenQianQing && ctx.fuLouCount == 0)
                score = ScorePairs(ctx, MahjongID_Set.STANDARD_PAI);
            ctx.yakuMatchScores[YakuType.Chiitoitsu] = score;
        }

        /// <summary>
        /// 只用 kinds 中的牌种凑七对的匹配度（混老头的七对路线也用它）
        /// </summary>
        internal static int ScorePairs(CalcContext ctx, IEnumerable<MahjongID> kinds)
        {
            int pairs = 0, live = 0, reachable = 0;
            foreach (var id in kinds)
            {
                int n = ctx.handTileStackEx.GetTileCount(id);
                int y = ctx.yuPaiMap[id];
                // A kind held three or four times counts as only one pair, because the seven pairs
                // must be of different kinds.
                if (n >= 2) pairs++;
                else if (n == 1 && y >= 1) live++;
                // 还能凑成对子的牌种（含已成对子）
                if (n + y >= 2) reachable++;
            }

            if (pairs >= PAIR_NEED) return 100;
            if (reachable < PAIR_NEED) return 0;

            // Example: six pairs and one live single give 15*6 + 4*min(1, 1) = 94; live singles
            // beyond the seventh slot add nothing.
            int score = PAIR_FORMED * pairs + SINGLE_LIVE * Math.Min(live, PAIR_NEED - pairs);
            return MathEx.Clamp(score, 0, 100);
        }
    }
}
