/*
 * Adds up, for every tile in the context's effective-draw list, the count that yuPaiMap holds for
 * that tile, and writes the total back to the context as effectiveDrawCount.
 */
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using System.Collections.Generic;

namespace MahjongAI.Processors
{
    /// <summary>
    /// 有用进张计算流程器
    /// </summary>
    internal class CalcEffectiveDrawCountProcessor
    {
        public static void Run(CalcContext calcContext)
        {
            calcContext.effectiveDrawCount = CalcEffectiveDrawCount(calcContext.effectiveDraws, calcContext.yuPaiMap);
        }

        private static int CalcEffectiveDrawCount(List<MahjongID> effectiveDraws, Dictionary<MahjongID, int> yuPaiMap)
        {
            var effectiveDrawCount = 0;
            // Each list entry is looked up by indexer, so a tile missing from yuPaiMap throws
            // KeyNotFoundException, and a tile listed twice is counted twice.
            foreach (var t in effectiveDraws) effectiveDrawCount += yuPaiMap[t];
            return effectiveDrawCount;
        }
    }
}
