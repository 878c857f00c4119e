using System.Collections.Generic;

namespace MahjongAI.API.Models;

/// <summary>
/// Flattened AI candidate row used by trace tooling.
/// </summary>
/// <param name="DrawAction">Draw action when this row belongs to draw phase.</param>
/// <param name="ReactionAction">Reaction action when this row belongs to reaction phase.</param>
/// <param name="TileNos">Tile number list for discard/reaction paths.</param>
/// <param name="TileStrategy">Strategy tag.</param>
/// <param name="Shanten">Current shanten value.</param>
/// <param name="TileEfficiency">Candidate-specific efficiency value.</param>
/// <param name="MainYaku">Primary yaku metric tag.</param>
/// <param name="MainYakuScore">Primary yaku metric score.</param>
/// <param name="SubYaku">Secondary yaku metric tag.</param>
/// <param name="SubYakuScore">Secondary yaku metric score.</param>
/// <param name="DoraUseExp">DORA metric value.</param>
/// <param name="CustomInfo">Additional custom metric payload.</param>
public sealed record CandidateTrace(
    DrawAction? DrawAction = null,
    ReactionAction? ReactionAction = null,
    IReadOnlyList<int>? TileNos = null,
    string? TileStrategy = null,
    int? Shanten = null,
    int? TileEfficiency = null,
    string? MainYaku = null,
    int? MainYakuScore = null,
    string? SubYaku = null,
    int? SubYakuScore = null,
    double? DoraUseExp = null,
    string? CustomInfo = null);
