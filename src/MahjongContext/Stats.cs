/*
 * Plain counters describing the hand and melds, filled elsewhere. ToString only formats them for
 * logging.
 */
using MahjongAI.StandardMahjong;

namespace MahjongAI.MahjongContext
{
    #region 基础工具类

    /// <summary>
    /// 牌局上下文内手牌/面子 状态统计
    /// </summary>
    internal class Stats
    {
        /// <summary>
        /// Together with MaxNumberTileSuit, this gives the number suit with the most tiles.
        /// </summary>
        public int MaxNumberTileCount;                          // 数字牌(万,索,饼)的最大张数
        public TileSuit MaxNumberTileSuit;                      // 该最大张数对应的花色

        public int HonorTripletCount;                           // 字牌(风牌/三元牌)的刻子数
        public int HonorPairCount;                              // 字牌的对子数

        public int YakuTripletCount;                            // 役牌(三元牌/场风/自风)的刻子数
        public int YakuPairCount;                               // 役牌对子数

        public int TerminalHonorCount;                          // 幺九字牌总数

        public int PairCount;                                   // 手牌中有对子: 已有的对子数;手牌中没有对子: 已有的孤立对子数(需要换牌)

        //打印统计数据
        public override string ToString()
        {
            // Builds four newline-separated lines, and the last one has no trailing newline.
            var str = $"数字牌最大张数: {MaxNumberTileCount}, 花色: {MaxNumberTileSuit}\n";
            str += $"字牌刻子数: {HonorTripletCount}, 字牌对子数: {HonorPairCount}\n";
            str += $"役牌刻子数: {YakuTripletCount}, 役牌对子数: {YakuPairCount}\n";
            str += $"幺九字牌数: {TerminalHonorCount}, 手牌对子数: {PairCount}";
            return str;
        }
    }

    #endregion
}
