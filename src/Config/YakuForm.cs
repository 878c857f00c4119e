/*
 * Plain enum of hand forms, where Any is a separate value and not a combination.
 */
namespace MahjongAI.Config
{
    internal enum YakuForm { Normal, Chiitoi, Kokushi, Any }
}
