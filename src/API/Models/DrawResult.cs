using System.Collections.Generic;

namespace MahjongAI.API.Models;

/// <summary>ツモ直後アクション評価の結果。</summary>
/// <param name="Action">推奨アクション。</param>
/// <param name="TileNo">打牌・リーチ時は対象の牌 ID、自摸・何もしないは null。</param>
/// <param name="CandidateTraces">評価した候補一覧（説明用メトリクスを含む）。</param>
public sealed record DrawResult(
    DrawAction Action,
    int? TileNo,
    List<CandidateTrace> CandidateTraces);
