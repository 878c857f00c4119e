/*
 * Builds the per-slot tile count stack from the hand's ID list and stores it on the shared
 * calculation context.
 */
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors
{
    /// <summary>
    /// 初始化基础数据的流程器
    /// </summary>
    internal class BaseSetupProcessor
    {
        public static void Run(CalcContext calcContext)
        {
            // 初始化手牌牌堆
            calcContext.handTileStackEx = new TileStackEx(calcContext.handIDs);
        }
    }
}
