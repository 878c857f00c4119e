/*
 * Scores the three-colour triplet prospect, from 0 to 100. For each number 1 to 9 it takes the
 * man, pin and sou tile of that number. A number is skipped unless each of its three tiles can
 * still reach three copies from hand, called triplets or quads, and the pool. The numbers that
 * pass are scored tile by tile, and the best clamped sum is stored, or 0 if none pass.
 */
using System;
using System.Collections.Generic;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers._02_TwoHan;

/// <summary>
/// 三色同刻（SanshokuDoukou）YakuAnalyzer单注册工具类
/// 三组同数不同花的刻子（万/饼/索）
/// </summary>
internal static class SanshokuDoukouYakuMatchProcessor
{
    // 全部可能的三组目标（数值化便于迭代）
    private static readonly ValueTuple<MahjongID, MahjongID, MahjongID>[] Targets =
    {
        (MahjongID.WAN_1, MahjongID.BING_1, MahjongID.TIAO_1),
        (MahjongID.WAN_2, MahjongID.BING_2, MahjongID.TIAO_2),
        (MahjongID.WAN_3, MahjongID.BING_3, MahjongID.TIAO_3),
        (MahjongID.WAN_4, MahjongID.BING_4, MahjongID.TIAO_4),
        (MahjongID.WAN_5, MahjongID.BING_5, MahjongID.TIAO_5),
        (MahjongID.WAN_6, MahjongID.BING_6, MahjongID.TIAO_6),
        (MahjongID.WAN_7, MahjongID.BING_7, MahjongID.TIAO_7),
        (MahjongID.WAN_8, MahjongID.BING_8, MahjongID.TIAO_8),
        (MahjongID.WAN_9, MahjongID.BING_9, MahjongID.TIAO_9)
    };

    public static void Run(CalcContext ctx)
    {
        int best = 0;

        foreach (var t in Targets)
        {
            var id1 = t.Item1;
            var id2 = t.Item2;
            var id3 = t.Item3;

            // 可行性筛选：
            // 手牌(已有 + 副露) + 余牌 游离数 >= 3
            if (!FeasibleForTriplet(id1, ctx) ||
                !FeasibleForTriplet(id2, ctx) ||
                !FeasibleForTriplet(id3, ctx))
                continue;

            // Each tile scores 35 when three copies are already held and -9 when none are. For
            // example, counts 3, 2 and 0 give 35 + 18 - 9 = 44, and three finished triplets give
            // 105, which is clamped to 100.
            int sum = ScoreForSingleTile(id1, ctx) +
                      ScoreForSingleTile(id2, ctx) +
                      ScoreForSingleTile(id3, ctx);

            // With nothing held for any of the three tiles the sum is -27, which becomes 0.
            if (sum < 0) sum = 0;
            if (sum > 100) sum = 100;

            if (sum > best) best = sum;
        }

        ctx.yakuMatchScores[YakuType.SanshokuDoukou] = best;
    }

    /*==============================================================*
     *  公共工具
     *==============================================================*/

    /// <summary>手牌(已有 + 余牌 + 副露) 游离数可否湊到刻子（≥3）</summary>
    private static bool FeasibleForTriplet(MahjongID id, CalcContext ctx)
    {
        int holding = ctx.handTileStackEx.GetTileCount(id);          // 手已有
        // A called triplet of this tile adds 3, so one pong alone makes the tile feasible.
        int inMeld = TripletCountFromMelds(id, ctx.fuLouList);       // 副露已有
        // TryGetValue makes a tile absent from yuPaiMap count as 0 remaining.
        int free = ctx.yuPaiMap.TryGetValue(id, out var g) ? g : 0;  // 余牌堆空余

        return (holding + inMeld + free) >= 3;
    }


    /// <summary>根据持有/游离数量给单张打分</summary>
    private static int ScoreForSingleTile(MahjongID id, CalcContext ctx)
    {
        int holding = ctx.handTileStackEx.GetTileCount(id);
        int melded = TripletCountFromMelds(id, ctx.fuLouList);
        // Hand and called copies are summed, so a pong plus one more in hand gives 4, which still
        // scores 35.
        int have = holding + melded;

        // holding + melded（已凑量）
        //        >= 3 （刻子成型）→ 35
        //        = 2             → 18
        //        = 1             →  9
        //        = 0             → -9
        return have >= 3 ? 35 :
               have == 2 ? 18 :
               have == 1 ? 9 : -9;
    }

    /// <summary>从副露获取指定牌刻子数目（碰或杠）</summary>
    private static int TripletCountFromMelds(MahjongID id, List<Face>? fuLouList)
    {
        // A null or empty call list adds nothing.
        if (fuLouList == null || fuLouList.Count == 0) return 0;

        // Only pongs and quads are checked; a chi call is passed over even if it holds the tile.
        foreach (var fl in fuLouList)
        {
            // 只要是 Pong 或任一杠都算刻子
            if (fl.type != FaceType.Pong &&
                !fl.type.IsGang())
                continue;

            // 副露 faceList 内所有牌值相同 → Faces[0] 即可
            var fid = fl.tiles[0].ToID();
            if (fid == id)
            {
                // The first matching call returns 3, quads included, so calls never add more than
                // 3.
                return 3; // 副露刻子
            }
        }
        return 0;
    }
}
