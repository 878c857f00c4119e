/*
 * Lists a hand's "improve" draws: tiles that are not among its effective draws but would make an
 * incomplete partial set better. These are computed only on the Normal shape path. Run collects
 * candidates from every split in ctx.splitResultEx into one set. It then strips out effective
 * draws, tiles with no copies left in yuPaiMap and the tile being tentatively discarded, and
 * writes a sorted list plus the total number of live copies. For each split, the middle tiles of
 * its sequences form shunZhong, which decides whether a gapped partial set is already covered;
 * when every partial set passes IsDaZiGood the split adds nothing, otherwise gapped pairs, pairs
 * and leftover singles add their neighbouring tiles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;


namespace MahjongAI.Processors
{
    /// <summary>
    /// 进张列表计算
    /// 仅普通和（Normal）牌型计算
    /// 将有效进张按顺序横移或激活边张/坎张获得，再排除无效进张
    /// </summary>
    static class CalcImproveDrawsProcessor
    {
        /// <summary>
        /// Reads xiangTingShu, primaryPath, splitResultEx, effectiveDraws, yuPaiMap and
        /// tempDiscardedTile, so these must be filled in first; both early exits leave an empty
        /// list and a count of 0, never null.
        /// </summary>
        public static void Run(CalcContext ctx)
        {
            if (ctx.xiangTingShu < 0)
            {
                ctx.improveDraws = new List<MahjongID>();
                ctx.improveDrawCount = 0;
                return;
            }

            if (ctx.primaryPath != ShantenPath.Normal)
            {
                ctx.improveDraws = new List<MahjongID>();
                ctx.improveDrawCount = 0;
                return;
            }

            // A set, so a tile proposed by several splits or partial sets is kept once.
            var improveSet = new HashSet<MahjongID>();

            // 遍历所有拆分方式
            foreach (var pat in ctx.splitResultEx)
                AccumulateFromPattern(pat, improveSet);

            // 去除有效进张、余牌为0的牌、临时弃牌
            improveSet.ExceptWith(ctx.effectiveDraws);
            // Dropping tiles with zero or fewer copies left also keeps such counts out of the
            // total computed below.
            improveSet.RemoveWhere(id => ctx.yuPaiMap[id] <= 0);
            improveSet.Remove(ctx.tempDiscardedTile);

            // HashSet order is unspecified, so the list is sorted by numeric ID to give a stable
            // order.
            ctx.improveDraws = improveSet.OrderBy(id => (int)id).ToList();
            // Example: two remaining candidates with 2 and 4 copies left in yuPaiMap give
            // improveDrawCount 6.
            ctx.improveDrawCount = ctx.improveDraws.Sum(id => ctx.yuPaiMap[id]);
        }

        private static void AccumulateFromPattern(HandSplitterPatternEx pat, ISet<MahjongID> dst)
        {
            // Sequences starting at 1 or 7 are dropped and the rest contribute the ID one above
            // their first tile; e.g. 2-3-4 gives 3, while 1-2-3 and 7-8-9 give nothing. shunZhong
            // is a lazy query, re-evaluated on each Contains call.
            var shunZhong = pat.faceList
                               .Where(f => f.IsShunZi())
                               .Select(f => f.GetFirstTile())
                               .Where(id =>
                               {
                                   int n = MahjongID_Tool.GetNum(id);
                                   return n != 1 && n != 7;
                               })
                               .Select(id => id + 1);

            // 若拆分方式最优，顺中已满足，则不需要计算搭子有效进张（没有搭子时仍要看孤张）
            if (pat.daziList.Count > 0 && pat.daziList.All(dz => IsDaZiGood(shunZhong, dz)))
                return;

            // This runs when at least one partial set is not already good enough, or when there
            // is none.
            foreach (var dz in pat.daziList)
                AccumulateFromDazi(shunZhong, dz, dst);

            AccumulateFromRemainSingles(pat.remainTileStack, dst);
        }

        /// <summary>
        /// 不同搭子类型 -> 进张规则分派
        /// </summary>
        private static void AccumulateFromDazi(
            IEnumerable<MahjongID> shunZhong,
            TileStackEx dz, ISet<MahjongID> dst)
        {
            // Two-sided and edge partial sets add nothing here.
            switch (dz.GetDaziType())
            {
                // Any partial set type not listed in this switch also adds nothing.
                case TileStackEx.StackDaziType.两面搭子:
                case TileStackEx.StackDaziType.边张搭子:
                    break;
                case TileStackEx.StackDaziType.嵌张搭子: // 坎张
                    AccumulateFrom_KanZhang(shunZhong, dz, dst);
                    break;
                case TileStackEx.StackDaziType.对子: // 对子
                    AccumulateFrom_DuiZi(dz, dst);
                    break;
            }
        }

        /// <summary>
        /// Example: a lone 5 adds 4 and 6, a lone 2 adds only 3 and a lone 8 adds only 7; tiles
        /// accepted by IsTerminal add nothing.
        /// </summary>
        private static void AccumulateFromRemainSingles(TileStackEx remain, ISet<MahjongID> dst)
        {
            var remainTiles = remain.ConvertToIDList();
            foreach (var tile in remainTiles)
            {
                // 老头牌（么九牌）独立成分割，绝不参与搭子进张逻辑
                if (MahjongID_EX.IsTerminal(tile)) continue;

                int n = MahjongID_Tool.GetNum(tile);

                // 边张
                if (n == 2) dst.Add(tile + 1);        // 二

                // 两面
                if (n >= 3 && n <= 7)
                {
                    dst.Add(tile - 1);
                    dst.Add(tile + 1);
                }

                if (n == 8) dst.Add(tile - 1);        // 八
            }
        }

        /// <summary>
        /// Example: a 3-5 gap with no sequence centred on 3 or 5 adds 2 and 6; a 1-3 gap adds only
        /// 4 because left is below 3, and a 7-9 gap adds only 6.
        /// </summary>
        private static void AccumulateFrom_KanZhang(
            IEnumerable<MahjongID> shunZhong, TileStackEx dazi, ISet<MahjongID> dst)
        {
            var kan = dazi.ConvertToIDList();
            // Treats kan[0] as the lower tile and kan[1] as the upper one.
            MahjongID left = kan[0], right = kan[1];

            // 坎张夹的牌若是顺子就直接退出
            if (shunZhong.Contains(left) || shunZhong.Contains(right))
                return;

            // left 需 ≥3；right 需 ≤7
            if (MahjongID_Tool.GetNum(left) >= 3) dst.Add(left - 1);
            if (MahjongID_Tool.GetNum(right) <= 7) dst.Add(right + 1);
        }

        /// <summary>
        /// Example: a pair of 5s adds 4 and 6, a pair of 2s adds only 3 and a pair of 8s adds only
        /// 7; pairs accepted by IsTerminal add nothing.
        /// </summary>
        private static void AccumulateFrom_DuiZi(TileStackEx dz, ISet<MahjongID> dst)
        {
            MahjongID first = dz.GetFirstTile();
            if (MahjongID_EX.IsTerminal(first)) return;
            int n = MahjongID_Tool.GetNum(first);

            // 二三四五六七 -> “两面”
            if (n >= 3 && n <= 8) dst.Add(first - 1);
            if (n >= 2 && n <= 7) dst.Add(first + 1);
        }

        /// <summary>
        /// 浅层检查当前搭子是否已“完美成型”
        /// </summary>
        private static bool IsDaZiGood(
            IEnumerable<MahjongID> shunZhong, TileStackEx dazi)
        {
            // A gapped partial counts as good only when one of its tiles is a middle tile in
            // shunZhong; edge partials, pairs and any other type never count, so a split holding
            // one of them always goes on to accumulate.
            switch (dazi.GetDaziType())
            {
                case TileStackEx.StackDaziType.两面搭子:
                    return true;
                case TileStackEx.StackDaziType.嵌张搭子:
                    var kan = dazi.ConvertToIDList();
                    return shunZhong.Contains(kan[0]) || shunZhong.Contains(kan[1]);
                default:
                    return false;
            }
        }

    }
}
