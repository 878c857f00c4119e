/*
 * A single player's discards and called melds, stored as tile numbers.
 */
using System.Collections.Generic;

namespace MahjongAI.MahjongContext
{
    internal class PlayerGameData
    {
        public List<int> droppedPaiList;                    //玩家自己的弃牌列表

        public List<int[]> fuLouList;                       //玩家自己的副露分组
    }
}
