/*
 * Stores the Junchan score by calling the Chanta scorer with honors excluded, so an honor meld
 * gives 0 and honor tiles in hand count as non-qualifying.
 */
using MahjongAI.MahjongContext;
using MahjongAI.Processors.YakuAnalyzers._02_TwoHan;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers._03_ThreeHan
{
    /// <summary>
    /// 纯全带幺九（Junchan）匹配度处理器
    ///
    /// 与混全带幺九同一规则，只有老头牌（1、9）算幺九：
    /// 副露中有不带老头牌的面子（含字牌面子）即为 0，手牌中的字牌按非幺九扣分。
    /// </summary>
    internal static class JunchanYakuMatchProcessor
    {
        public static void Run(CalcContext ctx)
        {
            ctx.yakuMatchScores[YakuType.Junchan] = ChantaYakuMatchProcessor.Score(ctx, false);
        }
    }
}
