/*
 * Handles both decision calls by passing each request unchanged to its static implementation and
 * returning that result.
 */
using MahjongAI.API.Interface;
using MahjongAI.API.Models;

namespace MahjongAI.Impl;

internal sealed class DefaultDecisionProvider : IDecisionProvider
{
    public ReactionResult DecideOnDiscard(DiscardReactionRequest request)
    {
        return DecideOnDiscardImpl.Execute(request);
    }

    public DrawResult DecideOnDraw(DrawActionRequest request)
    {
        return DecideOnDrawImpl.Execute(request);
    }
}
