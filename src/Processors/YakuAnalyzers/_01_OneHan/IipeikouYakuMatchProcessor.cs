using System;
using System.Collections.Generic;
using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers._01_OneHan;

/// <summary>
/// 一盃口（Iipeikou）即时打分工具类
/// ① 枚举 21 种目标顺子（123~789 万、饼、索）
/// ② 仅考虑手牌已包含的目标顺子
/// ③ 可达性：目标每张牌 手牌 + 余牌 ≥ 2
/// ④ 逐拆分方案计分，取最高，上限 100
/// </summary>
internal static class IipeikouYakuMatchProcessor
{
    // 21 种目标顺子 → 创建一次缓存
    private static readonly List<TileStackEx> AllTargetShunziStacks;

    /// <summary>
    /// Builds the 21 runs from raw IDs 1..9, 11..19 and 21..29. This depends on the MahjongID
    /// numbering keeping those ranges per suit.
    /// </summary>
    static IipeikouYakuMatchProcessor()
    {
        AllTargetShunziStacks = new List<TileStackEx>();

        // 1. 万子顺子（123万 ~ 789万）
        for (int i = 0; i < 7; i++)
            AllTargetShunziStacks.Add(new TileStackEx(new List<MahjongID>
            {
                  MahjongID.WAN_1 + i, MahjongID.WAN_2 + i, MahjongID.WAN_3 + i
            }));

        // 2. 饼子顺子
        for (int i = 0; i < 7; i++)
            AllTargetShunziStacks.Add(new TileStackEx(new List<MahjongID>
            {
                  MahjongID.BING_1 + i, MahjongID.BING_2 + i, MahjongID.BING_3 + i
            }));

        // 3. 索子顺子
        for (int i = 0; i < 7; i++)
            AllTargetShunziStacks.Add(new TileStackEx(new List<MahjongID>
            {
                  MahjongID.TIAO_1 + i, MahjongID.TIAO_2 + i, MahjongID.TIAO_3 + i
            }));
    }

    // ---------- Main ----------
    public static void Run(CalcContext calcContext)
    {
        // 非门前清 → 0
        if (!calcContext.isMenQianQing)        // 非门前清
        {
            calcContext.yakuMatchScores[YakuType.Iipeikou] = 0;
            return;
        }

        int best = 0;
        // A target is scored only if the hand already holds one copy of its run and every tile in
        // it can still reach 2 copies.
        foreach (var target in AllTargetShunziStacks)
        {
            // 1. 手牌不含该顺子 → 跳过
            if (!calcContext.handTileStackEx.IsContain(target))
            {
                continue;
            }

            // 2. 可达性：手牌 + 余牌池 >= 2
            if (!CanStillForm(target,
                              calcContext.handTileStackEx,
                              calcContext.yuPaiMap))
            {
                continue; // 不可达直接跳过
            }

            // 3. 逐方案计分
            int scoreForTarget = CalcForSingleShunzi(
                                     calcContext.splitResultEx,
                                     target);

            if (scoreForTarget > best) best = scoreForTarget;
        }

        calcContext.yakuMatchScores[YakuType.Iipeikou] = best;
    }

    //-------------------------------------------------
    // 可达性：target 三张中每张 手牌 + 余牌 ≥ 2 才能凑成两组顺子。
    private static bool CanStillForm(TileStackEx target,
                                     TileStackEx handTileStackEx,
                                     Dictionary<MahjongID, int> yuPaiMap)
    {
        foreach (var id in target.ConvertToIDList())
        {
            int haveCnt = handTileStackEx.GetTileCount(id);
            // Needs each target ID as a key in yuPaiMap, because the indexer is used without a
            // fallback.
            int poolCnt = yuPaiMap[id];
            // A run made twice needs 2 of each of its three tiles.
            if (haveCnt + poolCnt < 2)       // 不足 2 张 → 不可达
                return false;
        }
        return true;
    }

    //-------------------------------------------------
    private static int CalcForSingleShunzi(
        List<HandSplitterPatternEx> splitResultEx,
        TileStackEx targetShunzi)
    {
        // The best plan wins. An empty plan list gives 0.
        int best = 0;
        foreach (var plan in splitResultEx)
        {
            int single = CalcForSingleShunzi(targetShunzi, plan);
            if (single > best) best = single;
        }
        return best;
    }

    // pattern.Faces 中 targetShunzi 出现 2 次以上 → 100
    // 出现 1 次 → 60，pattern.Dazi 中含 targetShunzi 的搭子再 +20
    // 出现 0 次 → 0，pattern.Dazi 中含 targetShunzi 的搭子再 +20
    private static int CalcForSingleShunzi(TileStackEx targetShunzi, HandSplitterPatternEx pattern)
    {
        //【pattern.Faces】中 targetShunzi 出现次数
        int pattern_face_contain_targetShunzi_times = pattern.faceList.Count(f => f.IsContain(targetShunzi));

        //【pattern.Dazi】存在 targetShunzi 的搭子 -> dazi_contained_targetShunzi = 1
        int dazi_contained_targetShunzi = pattern.daziList.Any(d => targetShunzi.IsContain(d)) ? 1 : 0;

        // For example, one finished run plus a matching partial gives 60 + 20 = 80. Two or more
        // finished runs give 100, whatever partials there are.
        return pattern_face_contain_targetShunzi_times switch
        {
            // 出现 2 次以上
            >= 2 => 100,

            // 出现 1 次
            1 => 60 + 20 * dazi_contained_targetShunzi,

            // 其他
            _ => 00 + 20 * dazi_contained_targetShunzi,

        };
    }
}
