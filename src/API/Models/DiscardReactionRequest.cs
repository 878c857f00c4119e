using System.Collections.Generic;

namespace MahjongAI.API.Models;

/// <summary>鳴き候補の評価要求。</summary>
/// <param name="PlayerNo1Based">自分のプレイヤー番号（1..4）。</param>
/// <param name="DiscarderNo1Based">捨て牌したプレイヤー番号（1..4）。</param>
/// <param name="DiscardTileNo">捨て牌 ID（0..135 = 牌種×4+枚目）。</param>
/// <param name="CanChi">チー可能なら true。</param>
/// <param name="CanPon">ポン可能なら true。</param>
/// <param name="CanKan">カン（大明槓）可能なら true。暗槓はドロー時に扱う。</param>
/// <param name="CanRon">ロン可能なら true。</param>
/// <param name="HandTileNos">自分の手牌 ID リスト（0..135 = 牌種×4+枚目、長さ 1..14）。</param>
/// <param name="TableState">場の公開情報。</param>
/// <param name="RoundWind">場風（34 タイル UI 番号: 27=東..30=北）。</param>
/// <param name="SeatWind">自席の風（同 27..30）。</param>
/// <param name="IsRiichiDeclared">自分がリーチ済みなら true。</param>
public sealed record DiscardReactionRequest(
    int PlayerNo1Based,
    int DiscarderNo1Based,
    int DiscardTileNo,
    bool CanChi,
    bool CanPon,
    bool CanKan,
    bool CanRon,
    IReadOnlyList<int> HandTileNos,
    TablePublicState TableState,
    int RoundWind,
    int SeatWind,
    bool IsRiichiDeclared);
