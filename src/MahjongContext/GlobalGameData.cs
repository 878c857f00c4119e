/*
 * Game-wide data: every player's data plus the dora indicator tile numbers.
 */
using System.Collections.Generic;

namespace MahjongAI.MahjongContext
{
    internal class GlobalGameData
    {
        public List<PlayerGameData> playerGameDataList;     //所有玩家的牌局数据

        public List<int> doraShowPaiList;                   //场上所有宝牌指示牌
    }
}
