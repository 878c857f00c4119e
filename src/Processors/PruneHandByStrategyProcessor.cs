/*
 * Builds filteredHand as a new list holding only the hand tiles that matter to the chosen
 * strategy. Honitsu keeps the target suit and the honors, ShokuTanyao keeps tiles that are neither
 * terminals nor honors, and every other strategy keeps a full copy. handIDs itself is not changed.
 */
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using System.Collections.Generic;
using System.Linq;

namespace MahjongAI.Processors
{
    /// <summary>
    /// 根据策略剪枝处理器
    /// 根据牌谱策略剪枝，剪掉无关牌
    /// </summary>
    internal class PruneHandByStrategyProcessor
    {
        public static void Run(CalcContext calcContext)
        {
            calcContext.filteredHand = PruneHandByStrategy(calcContext.handIDs, calcContext.tileStrategy, calcContext.targetSuit);
        }
        private static List<MahjongID> PruneHandByStrategy(List<MahjongID> handIDs, TileStrategy tileStrategy, TileSuit targetSuit)
        {
            switch (tileStrategy)
            {
                case TileStrategy.None:    //  无特殊牌谱
                case TileStrategy.Riichi:    //  立直
                case TileStrategy.YakuHai:   //  役牌
                case TileStrategy.Chiitoi:// 七对子
                    // Returns a copy, so later changes to filteredHand do not reach handIDs.
                    return new List<MahjongID>(handIDs);
                case TileStrategy.Honitsu:// 混一色
                    // targetSuit is reliable only here, because the strategy step sets it only
                    // when it picks Honitsu.
                    return handIDs
                        .Where(id => id.GetSuit() == targetSuit
                                    || id.IsHonor())
                        .ToList();
                case TileStrategy.ShokuTanyao:// 断幺
                    return handIDs
                        .Where(id => !id.IsTerminal() && !id.IsHonor())
                        .ToList();
                default:
                    return new List<MahjongID>(handIDs);
            }
        }
    }
}
