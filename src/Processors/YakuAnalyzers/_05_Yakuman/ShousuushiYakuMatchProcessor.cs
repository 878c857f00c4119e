/*
 * Scores progress toward the little-four-winds hand, from 0 to 100. Called melds are checked
 * first. A hand with all four wind triplets already made is set to 0, and the number of wind
 * triplets still needed is compared with the free meld slots. Finally each wind that has not been
 * called is tried as the pair, with the other three as triplets, and the best result is kept.
 */
using System;
using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers._05_Yakuman
{
 /// <summary>
 /// 小四喜匹配处理器。
 ///
 /// 小四喜定义：三种风牌（东/南西/北）形成刻子或杠子、余下一种形成将牌。
 ///
 /// 核心判定：
 ///   鸣牌中非风牌面子最多一副。
 ///   若四种风牌均已成刻，则为大四喜而非小四喜，记 0 分。
 ///   依次假设每种未鸣的风牌作将，其余三种作刻，取最高分。
 ///
 /// 各风牌进展等级：
 /// ┌────────┬──────────────────────────┬────────────┐
 /// │  等级   │          条件               │ 得分        │
 /// ├────────┼──────────────────────────┼────────────┤
 /// │ 已成刻  │ 鸣牌或手≥3张                │ 28分/种     │
 /// │ 2P1    │ 手=2张+余≥1张               │ 14分/种     │
 /// │ 1P2    │ 手=1张+余≥2张               │ 9分/种      │
 /// │ 0P3    │ 手=0张+余≥3张               │ 0分/种      │
 /// │ 将已成  │ 手≥2张                      │ 14分        │
 /// │ 将1P1  │ 手=1张+余≥1张               │ 6分         │
 /// └────────┴──────────────────────────┴────────────┘
 /// </summary>
 internal static class ShousuushiYakuMatchProcessor
 {
  // 分值常数
  const int TRIPLET_FORMED = 28;   // 已成一面子（刻子/杠）
  const int PAIR_FORMED = 14;      // 成将
  const int TRIPLET_2P1 = 14;      // 手=2张，需1张成刻
  const int TRIPLET_1P2 = 9;       // 手=1张，余≥2张补足
  const int TRIPLET_0P3 = 0;       // 手=0张
  const int PAIR_1P1 = 6;          // 手=1张+余≥1张补将
  const int PAIR_0P2 = 0;          // 手=0张
  const int NEAR_BONUS = 4;        // 两种已成刻且将牌可补时附加

  public static void Run(CalcContext ctx)
  {
   // ---- Step A：鸣牌检查 ----
   var wind = MahjongID_Set.FENG_PAI;
   int otherMeldCount = 0, windMeldCount = 0;
   foreach (var f in ctx.fuLouList)
   {
    var id = f.tiles[0].ToID();
    // Chi melds always count toward otherMeldCount.
    bool isWind = f.type != FaceType.Chi && wind.Contains(id);
    if (isWind)
     windMeldCount++;
    else
     otherMeldCount++;
    // 鸣牌中出现两副及以上非风牌面子 → 小四喜不可能
    if (otherMeldCount >= 2)
    {
     ctx.yakuMatchScores[YakuType.Shousuushi] = 0;
     return;
    }
   }

   // ---- Step B：统计已成刻的风牌种类数 ----
   int totalFeng = 0;
   foreach (var id in wind)
   {
    int held = ctx.handTileStackEx.GetTileCount(id);
    bool atFuLou = ctx.fuLouList.Any(f => f.type != FaceType.Chi && f.tiles[0].ToID() == id);
    // 已鸣或手中≥3张，该种风牌已成刻
    if (atFuLou || held >= 3) totalFeng++;
   }

   if (totalFeng == 4)
   {
    // 四种均已成刻 → 属大四喜而非小四喜
    ctx.yakuMatchScores[YakuType.Shousuushi] = 0;
    return;
   }

   // ---- Step C：所需风牌面子数不可超过剩余面子位 ----
   int neededWindTriplets = Math.Max(0, 3 - windMeldCount);
   // neededWindTriplets is the number of wind triplets still to be made from the hand, and 4 -
   // ctx.fuLouCount is the number of meld slots not taken by calls.
   if (neededWindTriplets > 4 - ctx.fuLouCount)
   {
    ctx.yakuMatchScores[YakuType.Shousuushi] = 0;
    return;
   }

   // ---- Step D：评分（选最优：将牌给哪个风牌以让得分最高）----
   var handCount = wind.Select(id => ctx.handTileStackEx.GetTileCount(id)).ToArray();
   var yuCount = wind.Select(id => ctx.yuPaiMap[id]).ToArray();
   var isFuLou = wind.Select(id => ctx.fuLouList.Any(f => f.type != FaceType.Chi && f.tiles[0].ToID() == id)).ToArray();

   int best = 0;
   // 尝试：第 pairIdx 种风牌用于成将
   for (int pairIdx = 0; pairIdx < 4; pairIdx++)
   {
    // A called wind already sits in a triplet, so it cannot be the pair.
    if (isFuLou[pairIdx]) continue; // 已鸣刻，不可用于成将

    // 可行性检查：手牌+余牌张数是否足够
    bool infeasible = false;
    int formedCnt = 0;
    for (int ix = 0; ix < 4; ix++)
    {
     if (ix == pairIdx)
     {
      // 将牌风：手牌+余牌至少2张
      if (handCount[ix] + yuCount[ix] < 2) { infeasible = true; break; }
     }
     else
     {
      // 刻子风：未鸣时手牌+余牌至少3张
      if (!isFuLou[ix] && handCount[ix] + yuCount[ix] < 3) { infeasible = true; break; }
      // formedCnt counts the triplet winds already complete for this choice of pair.
      if (isFuLou[ix] || handCount[ix] >= 3) formedCnt++;
     }
    }
    // A choice is skipped when hand plus unseen copies cannot reach 2 for the pair wind, or 3 for
    // an uncalled triplet wind.
    if (infeasible) continue;

    int score = 0;
    bool pairNear = false;
    for (int ix = 0; ix < 4; ix++)
    {
     if (ix == pairIdx)
     {
      // 将牌风：若已2张则+14，若1张需余1张补将
      if (handCount[ix] >= 2) score += PAIR_FORMED;
      else if (handCount[ix] == 1 && yuCount[ix] >= 1) { score += PAIR_1P1; pairNear = true; }
     }
     else
     {
      // Levels below 1P2, such as having no copy in hand, add nothing.
      if (isFuLou[ix] || handCount[ix] >= 3) score += TRIPLET_FORMED;
      else if (handCount[ix] >= 2 && yuCount[ix] >= 1) score += TRIPLET_2P1;
      else if (handCount[ix] == 1 && yuCount[ix] >= 2) score += TRIPLET_1P2;
     }
    }

    // All three triplet winds complete with the pair already held is the finished shape, so
    // scoring stops at 100.
    if (formedCnt == 3 && handCount[pairIdx] >= 2)
    {
     best = 100; break; // 恰好三种完成且将牌已成，满分
    }

    // Worked example: two winds complete (56), the third at 2 in hand with one unseen (14), and
    // the pair wind at 1 with one unseen (6) give 76, plus 4 for the near pair, so 80.
    if (formedCnt == 2 && pairNear) score += NEAR_BONUS; // 两种已成刻，将牌可补
    if (score > 100) score = 100;
    if (score < 0) score = 0;
    if (score > best) best = score;
   }

   // If every choice is skipped, the score stays 0.
   ctx.yakuMatchScores[YakuType.Shousuushi] = best;
  }
 }
}
