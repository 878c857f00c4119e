using MahjongAI.API.Models;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.API.Interface
{
    /// <summary>
    /// A turn after drawing returns a DrawResult; a reaction to a discard returns a ReactionResult.
    /// </summary>
    public interface IDecisionProvider
    {
        /* 摸牌动作：DrawAction
        Discard → 选定舍牌
        Tsumo → 自摸
        Riichi → 立直
        Ankan → 暗杠
        Kakan → 加杠
        */
        DrawResult DecideOnDraw(DrawActionRequest request);

        /* 反应动作：ReactionAction
        Pass → 过
        Chi → 吃
        Pon → 碰
        Daiminkan → 大明杠
        Ron → 荣和
        */
        ReactionResult DecideOnDiscard(DiscardReactionRequest request);
    }
}
