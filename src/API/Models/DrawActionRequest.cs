using System.Collections.Generic;

namespace MahjongAI.API.Models;

/// <summary>ツモ直後のアクション評価要求。</summary>
/// <param name="PlayerNo1Based">自分のプレイヤー番号（1..4）。</param>
/// <param name="DrawTileNo">ツモった牌 ID（0..135 = 牌種×4+枚目）。</param>
/// <param name="CanRiichi">リーチ可能なら true（テンパイ・門前・未リーチ）。</param>
/// <param name="CanTsumo">ツモ可能なら true。</param>
/// <param name="CanKan">暗槓・加槓が可能なら true（具体対象は Forbidden から導出する）。</param>
/// <param name="HandTileNos">ツモ直後の手牌 ID リスト（0..135 = 牌種×4+枚目、長さ 1..14）。</param>
/// <param name="TableState">場の公開情報。</param>
/// <param name="RoundWind">場風（34 タイル UI 番号: 27=東..30=北）。</param>
/// <param name="SeatWind">自席の風（同 27..30）。</param>
/// <param name="IsRiichiDeclared">自分がリーチ済みなら true。</param>
/// <param name="IsAfterCall">カン確定直後の嶺上ツモなら true。</param>
public sealed record DrawActionRequest(
    int PlayerNo1Based,
    int DrawTileNo,
    bool CanRiichi,
    bool CanTsumo,
    bool CanKan,
    IReadOnlyList<int> HandTileNos,
    TablePublicState TableState,
    int RoundWind,
    int SeatWind,
    bool IsRiichiDeclared,
    bool IsAfterCall);
