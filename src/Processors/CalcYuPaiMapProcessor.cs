/*
 * Builds the number of copies of each tile still unseen. Every tile in STANDARD_PAI starts at 4,
 * and one copy is taken off for each tile found in the own hand, in every player's discards and
 * melds, and in the dora indicators. Counts have no lower bound, so if a tile is counted more than
 * four times, its count drops below zero.
 */
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using System.Collections.Generic;

namespace MahjongAI.Processors
{
    /// <summary>
    /// 生成余牌数映射表
    /// </summary>
    internal class CalcYuPaiMapProcessor
    {
        public static void Run(CalcContext calcContext)
        {
            calcContext.yuPaiMap = CalcYuPaiMap(calcContext.handIDs, calcContext.globalGameData);
        }

        private static Dictionary<MahjongID, int> CalcYuPaiMap(List<MahjongID> handIDs, GlobalGameData globalGameData)
        {
            Dictionary<MahjongID, int> yuPaiMap = new Dictionary<MahjongID, int>();
            // 初始化余牌映射表
            foreach (var id in MahjongID_Set.STANDARD_PAI)
            {
                yuPaiMap[id] = 4; // 每种牌初始剩余数量为4
            }
            //  建立一个完整牌库
            List<MahjongID> completeTiles = new List<MahjongID>();
            completeTiles.AddRange(handIDs);
            //  将全局牌库列表转换为 MahjongID 列表
            //  添加舍牌列表
            //  添加副露列表
            //  添加宝牌列表
            foreach (var player in globalGameData.playerGameDataList)
            {
                foreach (var item in player.droppedPaiList)
                {
                    completeTiles.Add(MahjongID_EX.ToID(item));
                }

                // Each meld is a group of tiles, and every tile in it is added one by one.
                foreach (var item in player.fuLouList)
                {
                    foreach (var id in item)
                    {
                        completeTiles.Add(MahjongID_EX.ToID(id));
                    }
                }
            }
            foreach (var item in globalGameData.doraShowPaiList)
            {
                completeTiles.Add(MahjongID_EX.ToID(item));
            }
            // 统计每种牌的数量
            foreach (var id in completeTiles)
            {
                // Every converted ID must be a key from STANDARD_PAI, because the decrement reads
                // through the indexer, and that throws for a missing key.
                yuPaiMap[id]--;
            }
            return yuPaiMap;
        }
    }
}
