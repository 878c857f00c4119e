/*
 * Each test builds a context with Tiles.Scored, runs any further processors it needs in a set
 * order, and checks the fields those processors fill.
 */
using MahjongAI.MahjongContext;
using MahjongAI.Processors;
using MahjongAI.Processors.DoraCalcers;
using MahjongAI.StandardMahjong;
using Xunit;
using static MahjongAI.Tests.Tiles;

namespace MahjongAI.Tests;

/// <summary>
/// 两个工作共用的手牌分析：向听与拆分、有效进张、宝牌期望。
/// </summary>
public class HandAnalysisTests
{
    [Fact]
    public void Shanten_TakesTheBestOfNormalChiitoiAndKokushi()
    {
        var complete = Scored("123m456p789s111z99s");
        Assert.Equal((-1, ShantenPath.Normal), (complete.xiangTingShu, complete.primaryPath));
        // Every split of a complete hand must have a head and four faces.
        Assert.All(complete.splitResultEx, s => Assert.Equal((true, 4), (s.IsHasHead(), s.faceList.Count)));

        // 同花色换一张（张数不变）也要重新拆分：3m 换成 9m 后听 3m
        complete.handIDs[2] = MahjongID.WAN_9;
        SimpleSplitProcessor.Run(complete);
        CalcXiangTingShuProcessor.Run(complete);
        Assert.Equal(0, complete.xiangTingShu);

        var sixPairs = Scored("1133m5577p2288s1z2z");
        Assert.Equal((0, ShantenPath.Chiitoi), (sixPairs.xiangTingShu, sixPairs.shantenPath));

        var orphans = Scored("19m19p19s1234567z");
        Assert.Equal((0, ShantenPath.Kokushi), (orphans.xiangTingShu, orphans.shantenPath));

        // 副露算作已成面子
        var open = Scored("456p789s111z99s", [Meld(FaceType.Chi, "123m", 3)]);
        // Counting the 123m chi as a face, the 11 tiles in hand finish the hand.
        Assert.Equal(-1, open.xiangTingShu);
    }

    [Fact]
    public void EffectiveDraws_AreTheTilesThatLowerShanten_CountedByCopiesLeft_ImproveDrawsTheRest()
    {
        var ctx = Scored("123m456p789s11z23s", seen: "1s");
        CalcEffectiveDrawsProcessor.Run(ctx);
        CalcEffectiveDrawCountProcessor.Run(ctx);

        Assert.Equal(new[] { MahjongID.TIAO_1, MahjongID.TIAO_4 }, ctx.effectiveDraws.OrderBy(id => id));
        // 7 is three unseen 1s (one copy seen, none held) plus all four 4s.
        Assert.Equal(7, ctx.effectiveDrawCount);

        // 单骑：拆分里没有搭子，孤张 5s 的邻张是改良牌
        var tanki = Scored("123m456p789s111z5s");
        CalcEffectiveDrawsProcessor.Run(tanki);
        CalcImproveDrawsProcessor.Run(tanki);
        // The hand is ready on 5s alone; drawing 4s or 6s would turn the lone 5s into a two-sided
        // partial set.
        Assert.Equal(new[] { MahjongID.TIAO_4, MahjongID.TIAO_6 }, tanki.improveDraws);
    }

    [Fact]
    public void DoraUseExpectation_FollowsTheIndicatorAndTheRoleTheDoraPlays()
    {
        static double Dora(string indicator)
        {
            // The indicator is parsed as copy 3, so it never collides with the hand tiles, which
            // start from copy 0.
            var ctx = Scored("345m678p789s11z2z", dora: indicator);
            DoraUseExpectationProcessor.Run(ctx);
            return ctx.doraUseExpectation;
        }

        Assert.Equal(1.0, Dora("4m"));     // 5m 在面子里
        Assert.Equal(2.0, Dora("4z"));     // 北 → 东，东的对子
        Assert.Equal(0.5, Dora("1z"));     // 东 → 南，孤张
        Assert.Equal(0.0, Dora("9m"));     // 9m → 1m，手里没有
    }
}
