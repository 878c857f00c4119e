/*
 * Each Create call returns a new DefaultDecisionProvider.
 */
using MahjongAI.API.Factory;
using MahjongAI.API.Interface;

namespace MahjongAI.Impl;

internal sealed class DefaultDecisionProviderFactory : IDecisionProviderFactory
{
    public IDecisionProvider Create() => new DefaultDecisionProvider();
}
