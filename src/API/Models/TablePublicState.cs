/*
 * Immutable records for a table's public view: dora indicators plus, per player, a number, open
 * melds and discards.
 */
using System.Collections.Generic;

namespace MahjongAI.API.Models;

public sealed record TablePublicState(
    IReadOnlyList<int> DoraIndicators,
    IReadOnlyList<PlayerPublicState> Players
);

public sealed record PlayerPublicState(
    int PlayerNo1Based,
    IReadOnlyList<MeldPublic> OpenMelds,
    IReadOnlyList<int> Discards
);
