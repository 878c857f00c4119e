/*
 * Names the hand-building plans that the efficiency stage can choose, gives each one a display
 * name, and defines the per-discard result record stored in CalcContext.selectedTiles.
 * SelectedTile gathers one candidate discard's speed score, secondary yaku, dora expectation and
 * final weighted score.
 */
using MahjongAI.StandardMahjong;

namespace MahjongAI.MahjongContext
{
    /// <summary>
    /// 牌效率计算的状态信息 (选牌时才用到这个结果)
    /// </summary>
    internal enum TileStrategy
    {
        /// <summary>无思路(推导上下文异常)</summary>
        None = 0,
        /// <summary>可考虑立直</summary>
        Riichi = 1,
        /// <summary>混一色</summary>
        Honitsu = 2,
        /// <summary>役牌</summary>
        YakuHai = 3,
        /// <summary>断幺</summary>
        ShokuTanyao = 4,
        /// <summary>七对子</summary>
        Chiitoi = 5,
    }
    /// <summary>
    /// Extension methods, so a value can be written as strategy.ToStringEx().
    /// </summary>
    internal static class TileStrategy_EX
    {

        /// <summary>
        /// 将 TileStrategy 枚举转换为可读的思路名称。
        /// </summary>
        public static string ToStringEx(this TileStrategy strategy)
        {
            // Only the six defined values have names. Any other integer cast to TileStrategy falls
            // to the default branch.
            switch (strategy)
            {
                case TileStrategy.None:
                    return "无思路";
                case TileStrategy.Riichi:
                    return "立直";
                case TileStrategy.Honitsu:
                    return "混一色";
                case TileStrategy.YakuHai:
                    return "役牌";
                case TileStrategy.ShokuTanyao:
                    // ShokuTanyao is shown as 食断 (open tanyao), not plain 断幺.
                    return "食断";
                case TileStrategy.Chiitoi:
                    return "七对子";
                default:
                    return "未知思路";
            }
        }
    }

    /// <summary>
    /// 将要放到上下文里的最终切牌评价
    /// </summary>
    internal class SelectedTile
    {
        public MahjongID tileID;            //切哪张牌
        /// <summary>
        /// Already weighted by the chosen plan, unlike the raw CalcContext.speedScore.
        /// </summary>
        public int speedScore;              //牌速评分（思路权值加权后）
        public YakuType? subYaku;           //副役种
        public int subYakuMatchScore;       //副役种匹配度
        public double doraUseExp;           //宝牌期望
        /// <summary>
        /// An int here, while CalcContext.unifiedScore is a double.
        /// </summary>
        public int unifiedScore;            //计算出的牌效值加权所得的最终评分
    }
}
