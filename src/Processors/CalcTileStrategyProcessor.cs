/*
 * Chooses one play strategy for the hand and stores it on the context, and for the half-flush
 * strategy also stores the suit with the most number tiles as the target suit. The riichi check
 * comes first, then the four yaku match scores are compared with shanten-dependent thresholds in a
 * fixed order: yakuhai, tanyao, honitsu, chiitoitsu. The first test that passes decides the
 * result, and None is returned when none passes.
 */
using MahjongAI.Config;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using System.Collections.Generic;
using static MahjongAI.MahjongContext.CalcContext;

namespace MahjongAI.Processors
{
    /// <summary>
    /// 牌谱策略分析
    /// </summary>
    class CalcTileStrategyProcessor
    {
        public static void Run(CalcContext calcContext)
        {
            calcContext.tileStrategy = CalcTileStrategy(calcContext.isMenQianQing, calcContext.shantenPath, calcContext.xiangTingShu, calcContext.fuLouCount, calcContext.fuLouList, calcContext.effectiveDrawCount, calcContext.stats, calcContext.splitResultEx, calcContext.yakuMatchScores);
            if(calcContext.tileStrategy == TileStrategy.Honitsu)
            {
                // targetSuit is written only on this branch and otherwise keeps its earlier value,
                // which the pruning step reads only for Honitsu.
                calcContext.targetSuit = calcContext.stats.MaxNumberTileSuit;
            }
        }
        /// <summary>
        /// Each of the four yaku types must be a key in yakuMatchScores, because the dictionary
        /// indexer throws KeyNotFoundException for a missing key.
        /// </summary>
        private static TileStrategy CalcTileStrategy(bool isMenQianQing,
            ShantenPath shantenPath, //  手牌和牌路线
            int xiangTingShu, //  手牌听牌数
            int fuLouCount, //  副露数
            List<Face> fuLouList, //  副露列表
            int effectiveDrawCount, //  有效摸牌数
            Stats stats, //  统计信息
            List<HandSplitterPatternEx> splitResultEx, //  手牌拆分结果（扩展）
            Dictionary<YakuType, int> yakuMatchScores) //  役种分数
        {
            // 临界用听牌数对吃断分析
            if (isMenQianQing && shantenPath == ShantenPath.Normal)
            {
                // The hand needs more effective draws the further it is from ready. For example,
                // at 2 shanten 30 draws pass, but at 1 shanten 9 draws fail and fall through to
                // the yaku checks. At 0 shanten the hand always passes. The enclosing test uses
                // exact equality, so a path that also carries the Chiitoi or Kokushi flag is not
                // treated as Normal.
                if ((xiangTingShu == 3 && effectiveDrawCount >= 42) ||
                    (xiangTingShu == 2 && effectiveDrawCount >= 30) ||
                    (xiangTingShu == 1 && effectiveDrawCount >= 10) ||
                    xiangTingShu == 0)
                {
                    return TileStrategy.Riichi; //  立直
                }
            }
            // 役牌
            if (yakuMatchScores[YakuType.Yakuhai] >= YakuThresholds.GetForShanten(YakuType.Yakuhai, xiangTingShu))
                return TileStrategy.YakuHai; //  役牌
            // 断幺
            if (yakuMatchScores[YakuType.Tanyao] >= YakuThresholds.GetForShanten(YakuType.Tanyao, xiangTingShu))
                return TileStrategy.ShokuTanyao; //  食断
            // 混一色
            if (yakuMatchScores[YakuType.Honitsu] >= YakuThresholds.GetForShanten(YakuType.Honitsu, xiangTingShu))
                return TileStrategy.Honitsu; //  混一色
            // 七对子
            if (yakuMatchScores[YakuType.Chiitoitsu] >= YakuThresholds.GetForShanten(YakuType.Chiitoitsu, xiangTingShu))
                return TileStrategy.Chiitoi; //  七对子
            // 无特殊役线分析
            return TileStrategy.None;
        }
    }
}
