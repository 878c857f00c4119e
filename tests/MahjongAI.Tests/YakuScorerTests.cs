/*
 * Checks individual yaku match scores using contexts built by Tiles.Scored. A complete yaku must
 * score full marks, a meld or dead tiles that rule it out must score 0, and scores must fall on
 * the expected side of YakuThresholds.GetForShanten.
 */
using MahjongAI.Config;
using MahjongAI.StandardMahjong;
using Xunit;
using static MahjongAI.Tests.Tiles;

namespace MahjongAI.Tests;

/// <summary>
/// 役种匹配度：每个打分器在成形时满分、被破坏时 0 分，以及各工作依赖的门槛。
/// </summary>
public class YakuScorerTests
{
    /// <summary>
    /// Reads one entry of yakuMatchScores from a freshly scored context.
    /// </summary>
    private static int Score(YakuType yaku, string hand, params Face[] melds) => Scored(hand, melds).yakuMatchScores[yaku];

    [Fact]
    public void EveryScore_StaysWithin0To100()
    {
        // 平和、断幺的四顺子加雀头原本会超过 100
        var scores = Scored("234m567p234s678s55s").yakuMatchScores;

        Assert.All(scores, kv => Assert.InRange(kv.Value, 0, 100));
        Assert.Equal(100, scores[YakuType.Pinfu]);
        Assert.Equal(100, scores[YakuType.Tanyao]);
    }

    [Fact]
    public void Honroutou_FourYaochuTripletsOrSevenYaochuPairs_Full_ChiOrSimpleMeld_Zero()
    {
        Assert.Equal(100, Score(YakuType.Honroutou, "111m999p111z222z33z"));
        // Seven different yaochu pairs reach 100 through the seven-pairs route.
        Assert.Equal(100, Score(YakuType.Honroutou, "1199m1199p11s11z22z"));
        Assert.Equal(0, Score(YakuType.Honroutou, "999p111z222z33z", Meld(FaceType.Chi, "123m", 3)));
        // The 555p pon has a non-terminal first tile, and that alone sets the score to 0.
        Assert.Equal(0, Score(YakuType.Honroutou, "999p111z222z33z", Meld(FaceType.Pong, "555p")));
    }

    [Fact]
    public void Chiitoitsu_SixPairsAndALiveSingle_ReachTheReadyThreshold_OnlyWhenClosed()
    {
        Assert.Equal(100, Score(YakuType.Chiitoitsu, "1133m5577p2288s11z"));
        // Six pairs and a live 1z single score 15*6 + 4 = 94.
        Assert.True(Score(YakuType.Chiitoitsu, "1133m5577p2288s1z") >= YakuThresholds.GetForShanten(YakuType.Chiitoitsu, 0));

        // 东的另外三张都已打出：单张不能再成对
        var dead = Scored("1133m5577p2288s1z", seen: "111z").yakuMatchScores[YakuType.Chiitoitsu];
        // With 1z dead, live drops to 0 and the score becomes 90.
        Assert.True(dead < YakuThresholds.GetForShanten(YakuType.Chiitoitsu, 0));

        // Any meld sets Chiitoitsu to 0.
        Assert.Equal(0, Score(YakuType.Chiitoitsu, "1133m5577p22s", Meld(FaceType.Pong, "888s")));
    }

    [Fact]
    public void ChantaAndJunchan_NeedYaochuInEverySetAndARun()
    {
        Assert.Equal(100, Score(YakuType.Chanta, "123m789p123s111z99s"));
        // 111z does not qualify for Junchan, so the split with 99s as head scores 22*3 - 20 + 12 =
        // 58.
        Assert.True(Score(YakuType.Junchan, "123m789p123s111z99s") < 100);    // 字牌刻子不算纯全
        Assert.Equal(100, Score(YakuType.Junchan, "123m789p123s999s11m"));

        // 没有顺子：混老头而不是混全带幺九
        Assert.True(Score(YakuType.Chanta, "111m999p111z222z33z") < 100);

        // 不带幺九的副露
        var simpleChi = Meld(FaceType.Chi, "456p", 3);
        Assert.Equal(0, Score(YakuType.Chanta, "123m789p111z99s", simpleChi));
        Assert.Equal(0, Score(YakuType.Junchan, "123m789p111z99s", simpleChi));

        // 字牌副露：混全成立，纯全不成立
        var honorPon = Meld(FaceType.Pong, "111z");
        // The 111z pon is a qualifying set and the 123m run meets the run rule, so Chanta reaches
        // 100.
        Assert.Equal(100, Score(YakuType.Chanta, "123m789p123s99s", honorPon));
        Assert.Equal(0, Score(YakuType.Junchan, "123m789p123s99s", honorPon));
    }

    [Fact]
    public void Ryanpeikou_TwoRunsEachHeldTwice_ClosedOnly()
    {
        Assert.Equal(100, Score(YakuType.Ryanpeikou, "112233m556677p99s"));

        int onePeikou = Score(YakuType.Ryanpeikou, "112233m567p789s99s");
        Assert.InRange(onePeikou, 1, 99);

        // The string keeps 112233m556677p, and the 999s pon opens the hand, so the score is 0.
        Assert.Equal(0, Score(YakuType.Ryanpeikou, "112233m556677p99s".Replace("99s", ""), Meld(FaceType.Pong, "999s")));
    }

    [Fact]
    public void HonitsuAndChinitsu_OneSuitBestOverTheThree()
    {
        // 一副露、只差两张别的花色单张的一向听
        var nearHonitsu = Scored("456789m44z2m3p7s", [Meld(FaceType.Chi, "123m", 3)]);
        Assert.Equal(1, nearHonitsu.xiangTingShu);
        // For the wan target, 3p and 7s are the only off-suit tiles: 100 - 20 = 80.
        Assert.True(nearHonitsu.yakuMatchScores[YakuType.Honitsu] >= YakuThresholds.GetForShanten(YakuType.Honitsu, 1));

        // 饼子副露让万子不成立，饼子、条子又被手牌里的万子压到 0
        Assert.Equal(0, Score(YakuType.Honitsu, "1234567899m1z", Meld(FaceType.Chi, "123p", 3)));

        // 门清一色听牌：清一色够听牌门槛
        Assert.True(Score(YakuType.Chinitsu, "222345567m88m67m") >= YakuThresholds.GetForShanten(YakuType.Chinitsu, 0));

        // 字牌副露：混一色满分，清一色不成立
        var honorPon = Meld(FaceType.Pong, "111z");
        Assert.Equal(100, Score(YakuType.Honitsu, "22234556788m", honorPon));
        // Once honors are excluded the honor pon fails every suit, so Chinitsu is 0.
        Assert.Equal(0, Score(YakuType.Chinitsu, "22234556788m", honorPon));
    }

    [Fact]
    public void SanshokuDoujun_ARunWithADeadTile_ScoresZero_EvenWithItsOtherTilesHeld()
    {
        // 3m 全部可见：123、234、345 做不成，只剩手里一张都没有的顺子，每色 3×4 分
        var ctx = Scored("12m123p123s11z", seen: "333m", dora: "3m");
        Assert.Equal(36, ctx.yakuMatchScores[YakuType.SanshokuDoujun]);
    }

    [Fact]
    public void ChuurenPoutou_TilesOfTheScoredSuit_AreNotCountedOffSuit()
    {
        // 1m×4: 17，9m 还有 4 张: 4，2-4m 各一: 33，5-8m 牌山有: 4，多余张: 8；没有别的花色
        Assert.Equal(66, Score(YakuType.ChuurenPoutou, "1111222333444m"));
    }
}
