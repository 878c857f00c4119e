/*
 * Builds tile numbers from compact hand strings and assembles scored CalcContext objects for the
 * tests. Parse turns digits followed by a suit letter into tile numbers. Scored places those
 * numbers in a context and runs the setup and yaku processors in a fixed order. Meld builds melds
 * whose copies start at 1, so they stay apart from hand tiles parsed from copy 0.
 */
using MahjongAI.MahjongContext;
using MahjongAI.Processors;
using MahjongAI.Processors.YakuAnalyzers;
using MahjongAI.StandardMahjong;

// 拆分流程器使用静态缓存，测试逐个运行
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MahjongAI.Tests;

/// <summary>
/// 测试用牌号：手牌写成 "123m 55p 11z"（z: 1-7 = 东南西北白发中），
/// 同种牌依次取 firstCopy, firstCopy+1 … 枚目，牌号 = 牌种 * 4 + 枚目。
/// </summary>
internal static class Tiles
{
    public static List<int> Parse(string hand, int firstCopy = 0)
    {
        var result = new List<int>();
        var copies = new Dictionary<int, int>();
        var digits = new List<int>();
        foreach (char c in hand)
        {
            // Digits collect until a suit letter arrives; any other character, such as a space, is
            // skipped and the pending digits are kept.
            if (char.IsDigit(c)) { digits.Add(c - '0'); continue; }
            int suit = "mpsz".IndexOf(c);
            if (suit < 0) continue;
            foreach (int d in digits)
            {
                // Example: "55p" yields kind 13 twice, giving tile numbers 52 and 53 when
                // firstCopy is 0.
                int kind = suit * 9 + d - 1;
                // used counts the earlier tiles of this kind within the same call, so each repeat
                // takes the next copy.
                copies.TryGetValue(kind, out int used);
                copies[kind] = used + 1;
                result.Add(kind * 4 + firstCopy + used);
            }
            digits.Clear();
        }
        return result;
    }

    public static int One(string tile, int copy = 0) => Parse(tile, copy)[0];

    /// <summary>
    /// 按 DecideOnDraw 的顺序建好上下文并给所有役种打分；seen 是别家打出的牌（从 1 枚目起），dora 是宝牌指示牌（3 枚目），场风自风都是东。
    /// </summary>
    public static CalcContext Scored(string hand, Face[]? melds = null, string seen = "", string dora = "")
    {
        melds ??= [];
        var pais = Parse(hand);
        var ctx = new CalcContext
        {
            handPais = pais,
            handIDs = pais.Select(p => p.ToID()).ToList(),
            globalGameData = new GlobalGameData
            {
                playerGameDataList = [new PlayerGameData { droppedPaiList = Parse(seen, 1), fuLouList = melds.Select(f => f.tiles).ToList() }],
                doraShowPaiList = Parse(dora, 3),
            },
            fuLouList = melds.ToList(),
            fuLouCount = melds.Length,
            isMenQianQing = !melds.Any(f => f.IsPublic()),
            yakuPaiList = [.. MahjongID_Set.SANYUAN_PAI, MahjongID.FENG_DONG, MahjongID.FENG_DONG],
        };
        BaseSetupProcessor.Run(ctx);
        PrefireProcessor.Run(ctx);
        CalcYuPaiMapProcessor.Run(ctx);
        YakuInitProcessor.Run(ctx);
        YakuScoringProcessor.Run(ctx);
        return ctx;
    }

    public static Face Meld(FaceType type, string tiles, int firstCopy = 1) => new(type, Parse(tiles, firstCopy).ToArray());
}
