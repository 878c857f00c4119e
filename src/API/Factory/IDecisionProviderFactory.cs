/*
 * Contract for objects that build decision providers; DecisionProvider.Create delegates to it.
 */
using MahjongAI.API.Interface;

namespace MahjongAI.API.Factory
{
    public interface IDecisionProviderFactory
    {
        IDecisionProvider Create();
    }
}
