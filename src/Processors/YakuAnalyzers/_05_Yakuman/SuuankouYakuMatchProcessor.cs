/*
 * Scores progress toward four concealed triplets, from 0 to 100, and only for a closed hand. For
 * each split, the IDs from GetConcealedKongIDs and the split's own triplets are fixed. The missing
 * triplets are filled from the highest-scoring other tile kinds, and the best pair left over is
 * added. The highest score over all splits is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers._05_Yakuman
{
 /// <summary>
 /// 四暗刻匹配度处理器。
 ///
 /// 规则：门前清需要补齐四个暗刻。
 ///
 /// 计算方式：
 ///  - 已成刻子：暗杠 + 拆牌结果中的刻子
 ///  - 需补刻子数：4 - 已成刻子数
 ///  - 从其余牌中选得分最高的刻子候选，再选一组将牌
 ///
 /// 状态 → 分值映射：
 ///   刻子：
 ///    已成 → 23
 ///    2剩1 → 10
 ///    1剩2 → 3
 ///    0剩3 → 1
 ///   将牌：
 ///    已成 → 10
 ///    1剩1 → 3
 ///    0剩2 → 1
 /// </summary>
 internal static class SuuankouYakuMatchProcessor
 {
  const int TRIPLET_FORMED = 23;
  const int T_2P1 = 10;
  const int T_1P2 = 3;
  const int T_0P3 = 1;

  const int PAIR_FORMED = 10;
  const int P_1P1 = 3;
  const int P_0P2 = 1;

  public static void Run(CalcContext ctx)
  {
   // An open hand cannot score, so the value is set to 0 before any split is examined.
   if (!ctx.isMenQianQing)
   {
    ctx.yakuMatchScores[YakuType.Suuankou] = 0;
    return;
   }

   // 1. 获取暗杠绑定的牌ID（这些牌已被锁定，不可作为手牌顶替）
   var concealedKongIDs = GetConcealedKongIDs(ctx);
   int best = 0;

   foreach (var split in ctx.splitResultEx)
   {
    // 排除规则①：暗杠ID绑定保护
    var fixedKeZi = new HashSet<MahjongID>(concealedKongIDs);
    // 规则②：将已存在的刻子加入保护集合
    foreach (var face in split.faceList)
    {
     if (face.IsKeZi())
      fixedKeZi.Add(face.GetFirstTile());
    }

    // 规则③：动态计算手牌需补齐的刻子数量
    int neededTriplets = Math.Max(0, 4 - fixedKeZi.Count);
    if (neededTriplets > 4)
     continue;

    // 候选池建立
    var triplet = new List<(MahjongID id, int score)>();
    var pair = new List<(MahjongID id, int score)>();

    foreach (var id in MahjongID_Set.STANDARD_PAI)
    {
     if (fixedKeZi.Contains(id))
      continue;

     int n = ctx.handTileStackEx.GetTileCount(id);
     int y = ctx.yuPaiMap[id];

     int s = 0;
     if (n >= 3)
      s = TRIPLET_FORMED;
     else if (n >= 2 && y >= 1)
      s = T_2P1;
     else if (n == 1 && y >= 2)
      s = T_1P2;
     else if (n == 0 && y >= 3)
      s = T_0P3;
     if (s > 0) triplet.Add((id, s));

     int t = 0;
     if (n >= 2)
      t = PAIR_FORMED;
     else if (n == 1 && y >= 1)
      t = P_1P1;
     else if (n == 0 && y >= 2)
      t = P_0P2;
     if (t > 0) pair.Add((id, t));
    }

    // A split without enough candidate kinds to fill the missing triplets is skipped.
    if (triplet.Count < neededTriplets)
     continue;

    triplet.Sort((a, b) => b.score.CompareTo(a.score));

    // 分配刻子候选
    var usedForTrip = new HashSet<MahjongID>(fixedKeZi);
    int bonus = fixedKeZi.Count * TRIPLET_FORMED;

    // Candidates are taken greedily from the top after the descending sort. Example: two fixed
    // triplets (46), candidates worth 10 and 3, and a formed pair (10) give 69.
    for (int i = 0; i < neededTriplets; i++)
    {
     usedForTrip.Add(triplet[i].id);
     bonus += triplet[i].score;
    }

    // 寻找最佳将牌
    var bestPair = pair
     .Where(c => !usedForTrip.Contains(c.id))
     .OrderByDescending(c => c.score)
     .FirstOrDefault();

    // When no unused tile kind can form a pair, FirstOrDefault returns the default tuple with
    // score 0, and the split is skipped.
    if (bestPair.score == 0) continue;

    bonus += bestPair.score;

    // 满分判断
    if (fixedKeZi.Count == 4 && bestPair.score == PAIR_FORMED)
    {
     best = 100;
     break;
    }

    if (bonus > 100) bonus = 100;
    if (bonus > best) best = bonus;
   }

   ctx.yakuMatchScores[YakuType.Suuankou] = best;
  }

  private static IEnumerable<MahjongID> GetConcealedKongIDs(CalcContext ctx)
  {
   // For a closed hand, the first tile of every entry in ctx.fuLouList is returned.
   if (!ctx.isMenQianQing || ctx.fuLouList.Count == 0)
    return Array.Empty<MahjongID>();
   var list = new List<MahjongID>(ctx.fuLouList.Count);
   foreach (var f in ctx.fuLouList)
    list.Add(f.tiles[0].ToID());
   return list;
  }
 }
}
