/*
 * Scores the small-three-dragons prospect for the tiles in MahjongID_Set.SANYUAN_PAI. It counts
 * each tile in hand, in calls and in the pool. The score is 0 if any tile cannot reach two copies,
 * if fewer than two can reach three, or if all three already have three in hand or in calls.
 * Otherwise it adds 39 per finished triplet plus a bonus for each pair or single in hand, capped
 * at 100.
 */
using System.Collections.Generic;
using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers._02_TwoHan;

/// <summary>
/// 小三元（Shousangen）即时打分工具类
/// 结果：0 或 (39·可成刻种数 + 22·对子 + 8·单张)，上限 100
/// </summary>
internal static class ShousangenYakuMatchProcessor
{
    //=====常量=====//
    private const int TRIPLET_BASE = 39;
    private const int PAIR_BONUS = 22;
    private const int SINGLETON_BONUS = 8;

    public static void Run(CalcContext ctx)
    {
        // 1) 三元固定集合（白发中）
        var yuanPai = MahjongID_Set.SANYUAN_PAI;

        // 2) 统计：手牌+副露+余牌（尚可成）
        var possible = new Dictionary<MahjongID, int>();      // 可成张数
        var completable = new Dictionary<MahjongID, bool>();      // 能否成为刻子
        foreach (var id in yuanPai)
        {
            int handCnt = ctx.handTileStackEx?.GetTileCount(id) ?? 0;
            int fuCnt = CountTilesInFuLou(ctx.fuLouList, id);
            int poolCnt = ctx.yuPaiMap[id];

            possible[id] = handCnt + fuCnt + poolCnt;
            // Only tiles already present three times, either in hand or in calls, count as
            // finished. Pool tiles matter only for the reachability checks.
            completable[id] = fuCnt >= 3 || handCnt >= 3; // 副露或手牌已有≥3张才算可成
        }

        // 3) 必要条件检查
        // 3.1 三种三元牌均需 ≥2 张可得
        if (possible.Any(kv => kv.Value < 2))
        {
            ctx.yakuMatchScores[YakuType.Shousangen] = 0;
            return;
        }
        // 3.2 至少两种可凑到 ≥3 张
        int tripletNow = possible.Count(kv => kv.Value >= 3);
        // This counts tiles that can reach three copies, not ones held, so a hand can pass with no
        // triplet yet.
        if (tripletNow < 2)
        {
            ctx.yakuMatchScores[YakuType.Shousangen] = 0;
            return;
        }
        // 3.3 三种都已成刻 → 属大三元，不计
        int completableCnt = completable.Count(kv => kv.Value);
        if (completableCnt >= 3)
        {
            ctx.yakuMatchScores[YakuType.Shousangen] = 0;
            return;
        }

        // 4) 打分
        int score = 0;
        // 已成刻子种数
        score += TRIPLET_BASE * completableCnt;
        // 对子/单张奖励
        foreach (var id in yuanPai)
        {
            int have = ctx.handTileStackEx.GetTileCount(id);
            // For example, one finished triplet, one pair and one single give 39 + 22 + 8 = 69. A
            // tile held three times gets no bonus beyond its triplet.
            if (have == 2) score += PAIR_BONUS;      // 可拆雀头
            if (have == 1) score += SINGLETON_BONUS; // 孤放
        }

        // 5) 上限裁剪
        if (score < 0) score = 0;
        if (score > 100) score = 100;
        ctx.yakuMatchScores[YakuType.Shousangen] = score;
    }

    //---------------- 工具：统计副露内指定牌张数 ----------------//
    private static int CountTilesInFuLou(List<Face>? fuLouList, MahjongID id)
    {
        if (fuLouList == null) return 0;
        int cnt = 0;
        foreach (var face in fuLouList)
            foreach (int tile in face.tiles)
                if (tile.ToID() == id)
                    cnt++;
        return cnt;
    }
}
