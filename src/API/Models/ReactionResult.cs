/*
 * Immutable record carrying a reaction action, its tile kinds, and a mutable list of candidate
 * traces.
 */
using System.Collections.Generic;

namespace MahjongAI.API.Models;

public sealed record ReactionResult(
    ReactionAction Action,
    IReadOnlyList<int> TileKinds,
    List<CandidateTrace> CandidateTraces);
