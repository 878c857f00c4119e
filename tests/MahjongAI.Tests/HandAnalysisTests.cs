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
        Assert.All(complete.splitResultEx, s => Assert.Equal((true, 4), (s.IsHasHead(), s.faceList.Count)));

        var sixPairs = Scored("1133m5577p2288s1z2z");
        Assert.Equal((0, ShantenPath.Chiitoi), (sixPairs.xiangTingShu, sixPairs.shantenPath));

        var orphans = Scored("19m19p19s1234567z");
        Assert.Equal((0, ShantenPath.Kokushi), (orphans.xiangTingShu, orphans.shantenPath));

        // 副露算作已成面子
        var open = Scored("456p789s111z99s", [Meld(FaceType.Chi, "123m", 3)]);
        Assert.Equal(-1, open.xiangTingShu);
    }

    [Fact]
    public void EffectiveDraws_AreTheTilesThatLowerShanten_CountedByCopiesLeft()
    {
        var ctx = Scored("123m456p789s11z23s", seen: "1s");
        CalcEffectiveDrawsProcessor.Run(ctx);
        CalcEffectiveDrawCountProcessor.Run(ctx);

        Assert.Equal(new[] { MahjongID.TIAO_1, MahjongID.TIAO_4 }, ctx.effectiveDraws.OrderBy(id => id));
        Assert.Equal(7, ctx.effectiveDrawCount);
    }

    [Fact]
    public void DoraUseExpectation_FollowsTheIndicatorAndTheRoleTheDoraPlays()
    {
        static double Dora(string indicator)
        {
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
