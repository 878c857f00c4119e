/*
 * Lists the action choices for a draw turn and for reacting to another player's discard, plus the
 * kinds of meld.
 */
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.API.Models
{
    /// <summary>荣和 / 鸣牌动作</summary>
    public enum ReactionAction
    {
        Pass,   // 过
        Chi,
        Pon,
        Daiminkan,
        Ron   // 荣和
    }

    /// <summary>摸牌动作</summary>
    public enum DrawAction
    {
        Discard,
        Riichi,
        Ankan,
        Kakan,
        Tsumo     // 自摸
    }

    public enum MeldKind { Chi, Pon, Daiminkan, Ankan, Kakan }
}
