using System.Collections.Generic;

namespace MahjongAI.API.Models;

/// <summary>場に公開された副露 1 件。</summary>
/// <param name="Kind">鳴き種別。</param>
/// <param name="TileNos">構成牌 ID（0..135 = 牌種×4+枚目）。順序は不問。</param>
/// <param name="FromPlayerNo1Based">鳴いた相手の番号（1..4）。暗槓は自分の番号で十分。</param>
public sealed record MeldPublic(
    MeldKind Kind,
    IReadOnlyList<int> TileNos,
    int FromPlayerNo1Based);
