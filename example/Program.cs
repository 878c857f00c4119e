/*
 * Runs the two decision calls once each: a table state with one dora indicator is built, the
 * default provider is asked for an action after a draw and for a reaction to player 4's discard,
 * and each result is printed with all of its candidate traces.
 */
using MahjongAI.API.Factory;
using MahjongAI.API.Models;

// 牌号 = 牌种 * 4 + 枚目（0..135）；牌种 0-8 万、9-17 饼、18-26 条、27-30 东南西北、31-33 白发中
static int T(int kind, int copy = 0) => kind * 4 + copy;

var provider = DecisionProvider.Create();

// Players 1 to 4 all have empty meld and discard lists, so the single dora indicator is the only
// public information both requests share.
var table = new TablePublicState(
    DoraIndicators: [T(4, 1)],
    Players: Enumerable.Range(1, 4).Select(no => new PlayerPublicState(no, [], [])).ToList());

// 摸牌后：123m 456m 789p 23s 55s，摸到 北（最后一张）
var draw = provider.DecideOnDraw(new DrawActionRequest(
    PlayerNo1Based: 1,
    DrawTileNo: T(30),
    CanRiichi: true, CanTsumo: false, CanKan: false,
    HandTileNos: [T(0), T(1), T(2), T(3), T(4), T(5), T(15), T(16), T(17), T(19), T(20), T(22), T(22, 1), T(30)],
    TableState: table, RoundWind: 27, SeatWind: 27,
    IsRiichiDeclared: false, IsAfterCall: false));
// After a Tsumo decision TileNo is null, so nothing is printed after the action.
Print($"DecideOnDraw: {draw.Action} {draw.TileNo}", draw.CandidateTraces);

// 别家打出 中，手里有 中中：13m 45p 79s 3s 东 南 中中 北 9p
var reaction = provider.DecideOnDiscard(new DiscardReactionRequest(
    PlayerNo1Based: 1, DiscarderNo1Based: 4,
    DiscardTileNo: T(33, 2),
    CanChi: false, CanPon: true, CanKan: false, CanRon: false,
    HandTileNos: [T(0), T(2), T(12), T(13), T(24), T(26), T(20), T(27), T(28), T(33), T(33, 1), T(30), T(17)],
    TableState: table, RoundWind: 27, SeatWind: 28,
    IsRiichiDeclared: false));
Print($"DecideOnDiscard: {reaction.Action} [{string.Join(", ", reaction.TileKinds)}]", reaction.CandidateTraces);

static void Print(string head, List<CandidateTrace> traces)
{
    Console.WriteLine(head);
    // A trace holds either a draw action or a reaction action; the cast to object lets ?? choose
    // whichever one is non-null across the two enum types, and a null TileNos prints as empty
    // brackets.
    foreach (var t in traces)
        Console.WriteLine($"  {(object?)t.DrawAction ?? t.ReactionAction} [{string.Join(", ", t.TileNos ?? [])}] " +
                          $"{t.TileStrategy} {t.MainYaku} {t.MainYakuScore} 牌效={t.TileEfficiency} 副役={t.SubYaku} {t.SubYakuScore} 宝牌={t.DoraUseExp} {t.CustomInfo}");
}
