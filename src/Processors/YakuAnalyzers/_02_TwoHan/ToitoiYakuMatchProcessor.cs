/*
 * Scores the all-triplets prospect, from 0 to 100, and any chi call gives 0 at once. Each split
 * plan gains for calls and hand triplets, loses for runs, and gains for a head. It also gains for
 * heads or pair partials that can still reach three copies, and a little for each distinct
 * leftover tile that can. The best clamped plan is stored.
 */
using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers._02_TwoHan;

/// <summary>
/// 对对和（Toitoi）一步式打分工具
/// 遍历所有拆分方案，找最高分
/// </summary>
internal static class ToitoiYakuMatchProcessor
{
    public static void Run(CalcContext calcContext)
    {
        // 1. 一旦吃过就直接 0
        if (calcContext.fuLouList?.Any(f => f.type == FaceType.Chi) == true)
        {
            calcContext.yakuMatchScores[YakuType.Toitoi] = 0;
            return;
        }

        int fuLouKz = calcContext.fuLouCount;          // 副露数

        int best = 0;

        foreach (var plan in calcContext.splitResultEx)
        {
            int score = 0;

            // ---------- 2. 刻子 ----------
            int handKz = plan.faceList.Count(f => f.IsKeZi());
            // fuLouCount is taken as triplets with no per-call check, since chi calls have already
            // returned 0. For example, two calls and two hand triplets give 88, and a head adds
            // 12, reaching 100.
            score += 22 * (fuLouKz + handKz);

            // ---------- 3. 顺子 ----------
            int shunCnt = plan.faceList.Count(f => f.IsShunZi());
            score += -12 * shunCnt;

            // ---------- 5. 雀头 ----------
            int headCanKz = 0;
            if (plan.IsHasHead())
            {
                score += 12;
                var id = plan.head.GetFirstTile();
                if (MaxPossibleCount(calcContext, id) >= 3) headCanKz++;
            }

            // ---------- 6. 搭子打刻加成 ----------
            foreach (var dz in plan.daziList)
            {
                if (dz.GetDaziType() == TileStackEx.StackDaziType.对子)          // 对子
                {
                    var id = dz.GetFirstTile();
                    if (MaxPossibleCount(calcContext, id) >= 3) headCanKz++;
                }
            }
            score += 12 * headCanKz;                 // 雀头/对子可成刻各 +12

            // ---------- 7. 余牌 ----------
            var remainIDs = plan.remainTileStack.ConvertToIDList();
            // Distinct stops a leftover tile held twice from scoring twice.
            foreach (var id in remainIDs.Distinct())
            {
                if (MaxPossibleCount(calcContext, id) >= 3) score += 1;
            }

            // ---------- 8. 上限 ----------
            if (score < 0) score = 0;
            if (score > 100) score = 100;

            if (score > best) best = score;
        }

        calcContext.yakuMatchScores[YakuType.Toitoi] = best;
    }

    // 当前手牌 + 余牌池里该 ID 的 **游离** 张数（不含副露）
    private static int MaxPossibleCount(CalcContext ctx, MahjongID id)
    {
        int holding = ctx.handTileStackEx?.GetTileCount(id) ?? 0;
        int pool = (ctx.yuPaiMap != null &&
                    ctx.yuPaiMap.TryGetValue(id, out var v)) ? v : 0;
        return holding + pool;
    }
}
