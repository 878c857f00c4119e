/*
 * Tests the decision provider end to end through the public factory. Helpers build a table and
 * send draw or discard requests as player 1. Each test checks the chosen action, the returned tile
 * or tiles, and in some cases the first candidate trace. One test swaps the global factory and
 * puts the default back afterwards, so the other tests still get the default provider.
 */
using MahjongAI.API.Factory;
using MahjongAI.API.Interface;
using MahjongAI.API.Models;
using MahjongAI.Impl;
using Xunit;

namespace MahjongAI.Tests;

/// <summary>
/// 每个工作都经由 DecisionProvider.Create() 走一遍，和调用方的用法一样。
/// </summary>
public class DecisionProviderTests
{
    /// <summary>
    /// Wind codes follow the tile kind numbering, in which 27 is east and 29 is west.
    /// </summary>
    private const int East = 27, West = 29;

    // 宝牌指示牌 9p（宝牌 1p），不碰到下面的手牌
    private static TablePublicState Table(MeldPublic? myMeld = null, string othersDiscards = "") =>
        new([Tiles.One("9p", 3)],
            Enumerable.Range(1, 4).Select(no => new PlayerPublicState(
                no,
                no == 1 && myMeld != null ? [myMeld] : [],
                no == 3 ? Tiles.Parse(othersDiscards) : [])).ToList());

    /// <summary>hand 含摸到的牌，最后一张就是摸到的牌</summary>
    private static DrawResult Draw(IReadOnlyList<int> hand, bool canRiichi = false, bool canTsumo = false,
        bool canKan = false, bool riichiDeclared = false, bool afterCall = false, int wind = East,
        TablePublicState? table = null) =>
        DecisionProvider.Create().DecideOnDraw(new DrawActionRequest(
            1, hand[^1], canRiichi, canTsumo, canKan, hand, table ?? Table(), wind, wind, riichiDeclared, afterCall));

    /// <summary>
    /// Player 1 always reacts to player 4's discard, kan is never offered, and one wind value
    /// serves as both round wind and seat wind.
    /// </summary>
    private static ReactionResult React(IReadOnlyList<int> hand, int tile, bool chi = false, bool pon = false,
        bool ron = false, bool riichiDeclared = false, int wind = East, TablePublicState? table = null) =>
        DecisionProvider.Create().DecideOnDiscard(new DiscardReactionRequest(
            1, 4, tile, chi, pon, false, ron, hand, table ?? Table(), wind, wind, riichiDeclared));

    private sealed class OwnFactory : IDecisionProviderFactory
    {
        /// <summary>
        /// Create hands back this one instance, which lets the test check identity with
        /// Assert.Same.
        /// </summary>
        public readonly IDecisionProvider Provider = new DefaultDecisionProvider();
        public IDecisionProvider Create() => Provider;
    }

    // ---------------- 1. Provider ----------------

    [Fact]
    public void Create_WorksWithoutSetUp_AndUseFactoryHandsOutTheCallersProvider()
    {
        Assert.IsType<DefaultDecisionProvider>(DecisionProvider.Create());

        var own = new OwnFactory();
        // UseFactory changes what every later Create call returns, so the finally block must
        // restore the default or other tests would receive this provider.
        DecisionProvider.UseFactory(own);
        try
        {
            Assert.Same(own.Provider, DecisionProvider.Create());
        }
        finally
        {
            DecisionProvider.UseFactory(new DefaultDecisionProviderFactory());
        }
    }

    // ---------------- 2. 摸牌后 ----------------

    [Fact]
    public void DecideOnDraw_Tsumo_ButNotAfterACall()
    {
        // The thirteen tiles wait on 5s alone, and the drawn 5s completes the hand.
        var hand = Tiles.Parse("123m456p789s5s444z 5s");

        var tsumo = Draw(hand, canTsumo: true);
        Assert.Equal(DrawAction.Tsumo, tsumo.Action);
        Assert.Null(tsumo.TileNo);

        // Tsumo, riichi and kan are all allowed here, yet after a call the result is a plain
        // discard.
        var afterCall = Draw(hand, canTsumo: true, canRiichi: true, canKan: true, afterCall: true);
        Assert.Equal(DrawAction.Discard, afterCall.Action);
    }

    [Fact]
    public void DecideOnDraw_InRiichi_ThrowsTheDrawnTile_OrKansIt()
    {
        var quad = Tiles.Parse("123m456p78s55s444z 4z");
        // In riichi the drawn tile is thrown, unless kan is allowed and the tile completes a quad
        // with 444z.
        Assert.Equal((DrawAction.Discard, quad[^1]), Act(Draw(quad, riichiDeclared: true)));
        Assert.Equal((DrawAction.Ankan, quad[^1]), Act(Draw(quad, riichiDeclared: true, canKan: true)));

        var noQuad = Tiles.Parse("123m456p78s55s444z 1z");
        Assert.Equal((DrawAction.Discard, noQuad[^1]), Act(Draw(noQuad, riichiDeclared: true, canKan: true)));
    }

    [Fact]
    public void DecideOnDraw_Kan_WhenTheTileToThrowMakesTheQuad()
    {
        var ankan = Draw(Tiles.Parse("123m456p78s55s444z 4z"), canKan: true);
        Assert.Equal(DrawAction.Ankan, ankan.Action);
        Assert.Equal(30, ankan.TileNo / 4);    // 北
        Assert.Equal(DrawAction.Ankan, ankan.CandidateTraces[0].DrawAction);

        // The pon uses 5z copies 1 to 3, which leaves copy 0 for the hand; copy 0 is exactly the
        // tile expected for the kakan.
        var pon = new MeldPublic(MeldKind.Pon, Tiles.Parse("555z", 1), 2);
        var kakan = Draw(Tiles.Parse("123m456p789s1z 5z"), canKan: true, table: Table(pon));
        Assert.Equal((DrawAction.Kakan, Tiles.One("5z")), Act(kakan));
    }

    [Fact]
    public void DecideOnDraw_ThrowsAPlainFiveBeforeTheRedOne()
    {
        // 赤 5m 在手，摸到普通 5m：打一张 5m 即听牌
        var hand = Tiles.Parse("456p789s11z46m99s");
        // 19 is kind 4, copy 3 under the kind * 4 + copy numbering, and the plain 5m drawn last is
        // copy 0.
        hand.Add(19);
        hand.Add(Tiles.One("5m"));

        Assert.Equal((DrawAction.Discard, hand[^1]), Act(Draw(hand)));
    }

    [Fact]
    public void DecideOnDraw_Riichi_WhenReady_SilentWhenTwoOrFewerWinningTilesRemain()
    {
        // 断幺，嵌 5s 听牌，打东
        var hand = Tiles.Parse("234m456p678s88m46s 1z");

        var riichi = Draw(hand, canRiichi: true);
        Assert.Equal((DrawAction.Riichi, hand[^1]), Act(riichi));
        Assert.Equal(DrawAction.Riichi, riichi.CandidateTraces[0].DrawAction);

        // Player 3's two discarded 5s use copies 0 and 1. With no 5s in hand, two winning tiles
        // stay live, and the hand is expected to stay silent.
        var silent = Draw(hand, canRiichi: true, table: Table(othersDiscards: "55s"));
        Assert.Equal((DrawAction.Discard, hand[^1]), Act(silent));
    }

    [Fact]
    public void DecideOnDraw_ReadyClosedChinitsu_StaysSilentForItsValue()
    {
        // 除清一色外只有混一色（3 番）：1m 已打出两张，九莲宝灯做不成
        var hand = Tiles.Parse("234456999m67m88m 1p");

        // Two 1m in player 3's discards set up the silent case, and without riichi the drawn 1p is
        // thrown.
        var result = Draw(hand, canRiichi: true, table: Table(othersDiscards: "11m"));

        Assert.Equal((DrawAction.Discard, hand[^1]), Act(result));
    }

    [Fact]
    public void DecideOnDraw_SixPairs_PlayedAsChiitoitsu()
    {
        var result = Draw(Tiles.Parse("1133m5577p2288s1z 2z"));

        Assert.Equal(DrawAction.Discard, result.Action);
        Assert.Equal("七对子", result.CandidateTraces[0].TileStrategy);
        Assert.Equal("七对子", result.CandidateTraces[0].MainYaku);
        // Kinds 27 and 28 are the lone east and south; throwing either one keeps all six pairs.
        Assert.Contains(result.TileNo!.Value / 4, new[] { 27, 28 });    // 打单张的东或南
    }

    [Fact]
    public void DecideOnDraw_OpenNearHonitsu_ThrowsAnOffSuitTile()
    {
        var chi = new MeldPublic(MeldKind.Chi, Tiles.Parse("123m", 3), 4);

        var result = Draw(Tiles.Parse("456789m44z2m3p 7s"), table: Table(chi));

        Assert.Equal("混一色", result.CandidateTraces[0].TileStrategy);
        Assert.Equal("混一色", result.CandidateTraces[0].MainYaku);
        // Kind 11 is 3p and kind 24 is 7s, the two off-suit tiles.
        Assert.Contains(result.TileNo!.Value / 4, new[] { 11, 24 });    // 3p 或 7s
    }

    [Fact]
    public void DecideOnDraw_OpenTanyao_ThrowsATerminal()
    {
        var chi = new MeldPublic(MeldKind.Chi, Tiles.Parse("234p", 3), 4);

        var result = Draw(Tiles.Parse("567m678s55p9m1s 3m"), table: Table(chi));

        Assert.Equal("食断", result.CandidateTraces[0].TileStrategy);
        // Kind 8 is 9m and kind 18 is 1s, the two terminals that break tanyao.
        Assert.Contains(result.TileNo!.Value / 4, new[] { 8, 18 });     // 9m 或 1s
    }

    [Fact]
    public void Winds_27To30_PickEastToNorth()
    {
        var chi = new MeldPublic(MeldKind.Chi, Tiles.Parse("123m", 3), 4);
        var hand = Tiles.Parse("11z456p789s2m5p8s 3z");

        var east = Draw(hand, wind: East, table: Table(chi)).CandidateTraces[0];
        // With east as the wind, the 11z pair is a yakuhai and that plan leads; with west it is
        // not.
        Assert.Equal(("役牌", "役牌"), (east.TileStrategy, east.MainYaku));

        var west = Draw(hand, wind: West, table: Table(chi)).CandidateTraces[0];
        Assert.NotEqual("役牌", west.TileStrategy);

        // These calls assert nothing; they only require that winds 28 to 30 are accepted without
        // an exception.
        foreach (int wind in new[] { 28, 29, 30 })
            React(Tiles.Parse("13m45p79s3s1z2z77z4z9p"), Tiles.One("7z", 2), pon: true, wind: wind);
    }

    // ---------------- 3. 对别家打牌的反应 ----------------

    [Fact]
    public void DecideOnDiscard_Ron_AndPassInRiichi()
    {
        var hand = Tiles.Parse("13m45p79s3s1z2z77z4z9p");
        var tile = Tiles.One("7z", 2);

        Assert.Equal(ReactionAction.Ron, React(hand, tile, pon: true, ron: true).Action);
        // Riichi forces a pass even though pon is allowed.
        Assert.Equal(ReactionAction.Pass, React(hand, tile, pon: true, riichiDeclared: true).Action);
    }

    [Fact]
    public void DecideOnDiscard_PonOfADragonPair_ListsTheHandTiles()
    {
        var result = React(Tiles.Parse("13m45p79s3s1z2z77z4z9p"), Tiles.One("7z", 2), pon: true);

        Assert.Equal(ReactionAction.Pon, result.Action);
        // TileKinds holds the two 7z copies from the hand, copies 0 and 1, not the discarded copy
        // 2.
        Assert.Equal(Tiles.Parse("77z"), result.TileKinds);
        Assert.Contains(result.CandidateTraces, t => t.ReactionAction == ReactionAction.Pass);
    }

    [Fact]
    public void DecideOnDiscard_Chi_UsesThePlainFiveBeforeTheRedOne()
    {
        var chi = new MeldPublic(MeldKind.Chi, Tiles.Parse("234p", 3), 4);
        var hand = Tiles.Parse("4m5m678p66s88s");
        hand.Add(19);   // 赤 5m

        var result = React(hand, Tiles.One("6m", 1), chi: true, table: Table(chi));

        Assert.Equal(ReactionAction.Chi, result.Action);
        // The expected tiles are copy 0 of 4m and of 5m, so tile 19 stays in hand.
        Assert.Equal(Tiles.Parse("4m5m"), result.TileKinds);
    }

    [Fact]
    public void DecideOnDiscard_Pass_WhenTheCallLeavesNoYaku()
    {
        var chi = new MeldPublic(MeldKind.Chi, Tiles.Parse("123m", 3), 4);

        var result = React(Tiles.Parse("45p79s3s2z4z9p1p7p"), Tiles.One("3p", 1), chi: true, table: Table(chi));

        Assert.Equal(ReactionAction.Pass, result.Action);
        Assert.Empty(result.TileKinds);
        // The rejected Chi candidate still appears among the traces, with MainYaku null.
        Assert.Contains(result.CandidateTraces, t => t.ReactionAction == ReactionAction.Chi && t.MainYaku == null);
    }

    private static (DrawAction, int?) Act(DrawResult r) => (r.Action, r.TileNo);
}
