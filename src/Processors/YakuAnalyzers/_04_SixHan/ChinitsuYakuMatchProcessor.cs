/*
 * Stores the Chinitsu score through the Honitsu scorer with allowHonor false, so an honor tile in
 * a meld rules out every suit and each honor in hand costs 10.
 */
using MahjongAI.MahjongContext;
using MahjongAI.Processors.YakuAnalyzers._03_ThreeHan;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers._04_SixHan
{
    /// <summary>
    /// 清一色（Chinitsu）匹配度处理器
    ///
    /// 与混一色同一规则，只是不能有字牌：
    /// 副露中有字牌或别的花色 → 该花色不成立，手牌中的字牌与别的花色的牌各 -10。
    /// </summary>
    internal static class ChinitsuYakuMatchProcessor
    {
        public static void Run(CalcContext ctx)
        {
            ctx.yakuMatchScores[YakuType.Chinitsu] = HonitsuYakuMatchProcessor.Score(ctx, false);
        }
    }
}
