/*
 * Scores progress toward an all-honors hand, from 0 to 100. Any chi, or any called meld whose
 * first tile is not an honor, gives 0. Otherwise a triplets-and-pair route is scored, along with a
 * seven-pairs route for a closed hand with no calls. The higher of the two is clamped and stored.
 */
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using MahjongAI.Tool;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MahjongAI.Processors.YakuAnalyzers._05_Yakuman
{
 /// <summary>
 /// 字一色匹配度处理器。
 ///
 /// 鸣牌含吃或非字牌面子时记 0 分。
 /// 分别按"刻子+将牌"路线与七对子路线评分，取较高者。
 /// 等级：0P3 / 1P2 / 2P1 / 已成。
 /// </summary>
 internal static class TsuuiisouYakuMatchProcessor
 {
  const int TRIPLET_FORMED = 24;  // 已成刻子
  const int T_2P1 = 11;           // 手=2，余1刻
  const int T_1P2 = 4;            // 手=1，余2补
  const int T_0P3 = 0;            // 手=0，余3
  const int PAIR_FORMED = 11;     // 已成对子
  const int P_1P1 = 4;            // 手=1，余1张补
  const int P_0P2 = 0;            // 手=0，余2
  const int CHIITOI_PAIR_2P0 = 15;// 七对，手≥2
  const int CHIITOI_PAIR_1P1 = 4; // 七对，手=1
  const int CHIITOI_PAIR_0P2 = 0; // 七对，手=0

  public static void Run(CalcContext ctx)
  {
   // ---- Step A：鸣牌检查 ----
   foreach (var f in ctx.fuLouList)
   {
    if (f.type == FaceType.Chi)
    {
     ctx.yakuMatchScores[YakuType.Tsuuiisou] = 0;
     return;
    }
    if (!f.tiles[0].ToID().IsHonor())
    {
     ctx.yakuMatchScores[YakuType.Tsuuiisou] = 0;
     return;
    }
   }

   // ---- Step B：计算刻子牌型分 ----
   int tripletScore = ScoreTripletRoute(ctx);

   // ---- Step C：计算七对牌型分 ----
   int chiitoiScore = 0;
   if (ctx.isMenQianQing && ctx.fuLouCount == 0)
    chiitoiScore = ScoreChiitoiRoute(ctx);

   int final = Math.Max(tripletScore, chiitoiScore);
   ctx.yakuMatchScores[YakuType.Tsuuiisou] = MathEx.Clamp(final, 0, 100);
  }

  /// <summary>
  /// 刻子+将路径：鸣牌与拆牌中已成的字牌刻子计入形成分，其余所需刻子与将牌从手牌和余牌中选取。
  /// </summary>
  private static int ScoreTripletRoute(CalcContext ctx)
  {
   var zi = MahjongID_Set.ZI_PAI;

   var formed = new HashSet<MahjongID>();
   foreach (var f in ctx.fuLouList)
   {
    var id = f.tiles[0].ToID();
    if (zi.Contains(id)) formed.Add(id);
   }
   // Honor triplets are gathered across every split into one set, so a triplet found in any split
   // counts as formed.
   foreach (var fs in ctx.splitResultEx)
   {
    foreach (var face in fs.faceList)
    {
     if (face.IsKeZi())
     {
      var id = face.GetFirstTile();
      if (zi.Contains(id)) formed.Add(id);
     }
    }
   }

   int need = Math.Max(0, 4 - formed.Count);

   var cand = new List<(MahjongID id, int sc)>();
   foreach (var id in zi)
   {
    if (formed.Contains(id)) continue;
    int n = ctx.handTileStackEx.GetTileCount(id);
    int y = ctx.yuPaiMap[id];
    int sc = 0;
    if (n >= 3) sc = TRIPLET_FORMED;
    else if (n >= 2 && y >= 1) sc = T_2P1;
    else if (n == 1 && y >= 2) sc = T_1P2;
    else if (n == 0 && y >= 3) sc = T_0P3;
    // Levels that score zero are not added, so a kind with no copy in hand never fills a missing
    // triplet.
    if (sc > 0) cand.Add((id, sc));
   }

   // Too few candidate kinds to cover the missing triplets makes this route worth 0.
   if (cand.Count < need) return 0;

   cand.Sort((a, b) => b.sc.CompareTo(a.sc));

   var used = new HashSet<MahjongID>(formed);
   int total = formed.Count * TRIPLET_FORMED;
   for (int i = 0; i < need; i++)
   {
    used.Add(cand[i].id);
    total += cand[i].sc;
   }

   int best = 0;
   foreach (var id in zi)
   {
    if (used.Contains(id)) continue;
    int n = ctx.handTileStackEx.GetTileCount(id);
    int y = ctx.yuPaiMap[id];
    int sc = 0;
    if (n >= 2) sc = PAIR_FORMED;
    else if (n == 1 && y >= 1) sc = P_1P1;
    else if (n == 0 && y >= 2) sc = P_0P2;
    if (sc > best) best = sc;
   }
   // The pair comes from kinds not used as triplets; if none of them scores above 0, which needs
   // at least one copy in hand, the route is worth 0.
   if (best == 0) return 0;

   total += best;
   // Four formed honor triplets plus a held pair is the full shape, so the method returns 100
   // directly.
   if (formed.Count == 4 && best == PAIR_FORMED)
    return 100;
   return MathEx.Clamp(total, 0, 100);
  }

  /// <summary>
  /// 七对路径：7种字牌各需成对，任一种无法成对则为 0 分。
  /// </summary>
  private static int ScoreChiitoiRoute(CalcContext ctx)
  {
   var zi = MahjongID_Set.ZI_PAI;
   var scores = new List<int>(zi.Count);
   foreach (var id in zi)
   {
    int n = ctx.handTileStackEx.GetTileCount(id);
    int y = ctx.yuPaiMap[id];
    // Each of the seven honor kinds must reach a pair, at 15 each if held; seven held pairs sum to
    // 105 and are clamped to 100.
    if (n >= 2) scores.Add(CHIITOI_PAIR_2P0);
    else if (n == 1 && y >= 1) scores.Add(CHIITOI_PAIR_1P1);
    else if (n == 0 && y >= 2) scores.Add(CHIITOI_PAIR_0P2);
    else return 0;
   }
   // Example: five held pairs (75) and two single honors with one copy unseen (8) give 83.
   int sum = scores.Sum();
   return MathEx.Clamp(sum, 0, 100);
  }
 }
}
