/*
 * A fixed 52-slot byte array that counts tiles as a multiset; TileStackExConverter maps between
 * MahjongID and slot index. Callers build a stack from an ID list or by copying, combine stacks
 * with Add, Sub and IsContain, and query for pairs, runs, triplets and partial-set shapes. Number
 * tiles sit in runs of nine consecutive slots starting at each suit's base, and the run, shape and
 * print code relies on that layout. Honors are read through HONOR_INDICES. Equals and GetHashCode
 * both cover the whole array, so equal contents give equal hashes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MahjongAI.Tool;

namespace MahjongAI.StandardMahjong
{
    /// <summary>
    /// 牌堆（按槽位统计每种牌的数量，用于手牌、副露、牌山等）
    /// 提供序数牌的花色与数值布局，以及与 <see cref="MahjongID"/> 的互转。
    /// </summary>
    internal class TileStackEx
    {
        /// <summary>
        /// 总槽位数
        /// </summary>
        public const int TOTAL_SLOTS = 52;

        /// <summary>
        /// 序数牌数值位数量：1..9，共 9 种
        /// </summary>
        public const int NUM_RANKS = 9;

        /// <summary>
        /// 序数牌花色种类数量：万/饼/条，共 3 种
        /// </summary>
        public const int NUM_NUMERIC_SUITS = 3;

        /// <summary>
        /// 牌数量数组，cnts[idx]、idx = slot
        /// </summary>
        public byte[] cnts = new byte[TOTAL_SLOTS];

        #region 构造函数
        /// <summary>
        /// 构造空牌堆（全 0）
        /// </summary>
        public TileStackEx()
        {
        }
        /// <summary>
        /// 从手牌集合构造
        /// </summary>
        /// <param name="handTiles">手牌 MahjongID 列表</param>
        public TileStackEx(List<MahjongID> handTiles)
        {
            foreach (var tile in handTiles)
            {
                // IDs for which ToIndex returns a negative index are skipped instead of counted.
                var index = TileStackExConverter.ToIndex(tile);
                if(index >= 0) cnts[index]++;
            }
        }

        /// <summary>
        /// 深拷贝构造
        /// </summary>
        /// <param name="tileStack">源牌堆</param>
        public TileStackEx(TileStackEx tileStack)
        {
            // Copies all 52 counts into this stack's own array, so the two stacks share no
            // storage.
            Array.Copy(tileStack.cnts, cnts, cnts.Length);
        }

        #endregion

        public void Reset() => Array.Clear(cnts, 0, cnts.Length);
        public void Add(TileStackEx other)
        {
            for (int i = 0; i < cnts.Length; i++) cnts[i] += other.cnts[i];
        }

        public void Sub(TileStackEx other)
        {
            // Meant for use when IsContain(other) holds; a slot where other is larger would wrap
            // around as a byte.
            for (int i = 0; i < cnts.Length; i++) cnts[i] -= other.cnts[i];
        }

        /// <summary>
        /// 是否包含另一牌堆（逐位比较）
        /// </summary>
        /// <param name="other">子集牌堆</param>
        public bool IsContain(TileStackEx other)
        {
            // True when every slot holds at least other's count; an empty other always passes.
            for (int i = 0; i < cnts.Length; i++) if (cnts[i] < other.cnts[i]) return false;
            return true;
        }

        /// <summary>
        /// 是否包含牌
        /// </summary>
        /// <param name="id">牌 MahjongID</param>
        public bool ContainsID(MahjongID id) => cnts[TileStackExConverter.ID_TO_INDEX[id]] > 0;

        /// <summary>
        /// 牌堆中是否包含对子（任意牌数量至少为 2）
        /// </summary>
        public bool IsContainHead()
        {
            // Counts of 3 or 4 also qualify as a pair here.
            for (int i = 0; i < cnts.Length; i++) if (cnts[i] >= 2) return true;
            return false;
        }

        /// <summary>
        /// 获取牌堆中第一张牌的麻将ID，牌堆为空时返回 NONE
        /// </summary>
        public MahjongID GetFirstTile()
        {
            // "First" means the lowest slot index, not the tile that was added first.
            for (int i = 0; i < cnts.Length; i++) if (cnts[i] > 0) return TileStackExConverter.INDEX_TO_ID[i];
            return MahjongID.NONE;
        }

        /// <summary>
        /// 获取指定牌在牌堆中的数量
        /// </summary>
        /// <param name="id">牌 MahjongID</param>
        public int GetTileCount(MahjongID id) => cnts[TileStackExConverter.ID_TO_INDEX[id]];
        /// <summary>
        /// 将牌堆转换为 MahjongID 列表（展开重复张数，按槽位顺序）
        /// </summary>
        public List<MahjongID> ConvertToIDList()
        {
            var result = new List<MahjongID>();
            // The output follows slot order, so the original order of the hand is not kept.
            for (int i = 0; i < cnts.Length; i++)
            {
                var cnt = cnts[i];
                if (cnt == 0) continue;
                var id = TileStackExConverter.INDEX_TO_ID[i];
                for (int j = 0; j < cnt; j++) result.Add(id);
            }

            return result;
        }

        /// <summary>
        /// 使用预定义槽位常量，是否存在顺子（万/饼/条的 1-2-3 ... 7-8-9 起始）
        /// </summary>
        public bool IsShunZi()
        {
            // For each suit base, tries start ranks 0..6 (tiles 1 to 7) and needs all three
            // consecutive slots to be nonzero; for example, counts at ranks 3, 4 and 5 of one suit
            // return true.
            foreach (int baseIdx in SUIT_BASES)
                for (int start = 0; start <= NUM_RANKS - 3; start++)
                    if (cnts[baseIdx + start] > 0 && cnts[baseIdx + start + 1] > 0 && cnts[baseIdx + start + 2] > 0)
                        return true;
            return false;
        }

        /// <summary>
        /// 是否存在刻子（任意牌数量为 3）
        /// </summary>
        public bool IsKeZi()
        {
            // Only a count of exactly 3 matches; a slot holding 4 is not reported as a triplet.
            for (int i = 0; i < cnts.Length; i++) if (cnts[i] == 3) return true;
            return false;
        }

        /// <summary>
        /// GetDaziType 的返回值
        /// </summary>
        public static class StackDaziType
        {
            /// <summary>
            /// Return codes of GetDaziType; -1 from that method means none of these shapes.
            /// </summary>
            public const int 两面搭子 = 0;
            public const int 边张搭子 = 1;
            public const int 嵌张搭子 = 2;
            public const int 对子 = 3;
        }

        /// <summary>
        /// 计算牌堆里牌型的类型
        /// </summary>
        public int GetDaziType()
        {
            // Only the lowest nonempty number slot decides the result, because every path after it
            // returns. For example, wan 2 and 3 (offsets 1 and 2) give two-sided; wan 1 and 2
            // (offset 0) give edge; wan 4 and 6 give gapped.
            for (int i = 0; i < cnts.Length; i++)
            {
                var cnt = cnts[i];
                if (cnt == 0) continue;
                var b = GetSuitBaseForIndex(i);
                // Slots outside the three suit runs are skipped, so a stack holding only an honor
                // pair returns -1.
                if (b < 0) continue;
                

                var rankOffset = i - b; // 0..8

                // 对子返回 3；相邻搭子中边张（1-2、8-9）返回 1，两面返回 0；嵌张返回 2
                if (cnt == 2) return StackDaziType.对子;
                // Offset ≤ 7 keeps i + 1 inside the same suit; offsets 0 and 7 are the 1-2 and 8-9
                // edge waits.
                if (rankOffset <= 7 && cnts[i + 1] > 0) return rankOffset == 0 || rankOffset == 7 ? StackDaziType.边张搭子 : StackDaziType.两面搭子;
                // Reached only when no adjacent tile exists; offset ≤ 6 keeps i + 2 inside the
                // suit.
                if (rankOffset <= 6 && cnts[i + 2] > 0) return StackDaziType.嵌张搭子;
                // A lone number tile with no partner within two ranks returns -1 at once.
                return -1;
            }

            return -1;
        }

        /// <summary>
        /// Bases come from the converter's index map; all suit logic here assumes that ranks 1–9
        /// follow each base in consecutive slots.
        /// </summary>
        public static readonly int BASE_WAN = TileStackExConverter.ID_TO_INDEX[MahjongID.WAN_1];
        public static readonly int BASE_BING = TileStackExConverter.ID_TO_INDEX[MahjongID.BING_1];
        public static readonly int BASE_TIAO = TileStackExConverter.ID_TO_INDEX[MahjongID.TIAO_1];

        /// <summary>
        /// Must stay below the BASE_ fields: static initializers run in textual order, so moving it
        /// above them would capture zeros.
        /// </summary>
        public static readonly int[] SUIT_BASES = new int[] { BASE_WAN, BASE_BING, BASE_TIAO };

        public static readonly int IDX_FENG_DONG = TileStackExConverter.ID_TO_INDEX[MahjongID.FENG_DONG];
        public static readonly int IDX_FENG_NAN = TileStackExConverter.ID_TO_INDEX[MahjongID.FENG_NAN];
        public static readonly int IDX_FENG_XI = TileStackExConverter.ID_TO_INDEX[MahjongID.FENG_XI];
        public static readonly int IDX_FENG_BEI = TileStackExConverter.ID_TO_INDEX[MahjongID.FENG_BEI];
        public static readonly int IDX_BAI = TileStackExConverter.ID_TO_INDEX[MahjongID.SANYUAN_BAI];
        public static readonly int IDX_FA = TileStackExConverter.ID_TO_INDEX[MahjongID.SANYUAN_FA];
        public static readonly int IDX_ZHONG = TileStackExConverter.ID_TO_INDEX[MahjongID.SANYUAN_ZHONG];

        /// <summary>
        /// Must stay below the IDX_ fields for the same reason; its order also matches honorNames
        /// in ToString.
        /// </summary>
        public static readonly int[] HONOR_INDICES = new int[] {IDX_FENG_DONG, IDX_FENG_NAN, IDX_FENG_XI, IDX_FENG_BEI, IDX_BAI, IDX_FA, IDX_ZHONG};



        /// <summary>
        /// Returns the base of the suit whose nine-slot run contains idx, or -1 for any slot
        /// outside the three runs.
        /// </summary>
        public static int GetSuitBaseForIndex(int idx)
        {
            for (int i = 0; i < SUIT_BASES.Length; i++)
            {
                var b = SUIT_BASES[i];
                if (idx >= b && idx < b + NUM_RANKS) return b;
            }
            return -1;
        }

        public override bool Equals(object obj)
        {
            if (obj is not TileStackEx o) return false;
            for (int i = 0; i < cnts.Length; i++) if (cnts[i] != o.cnts[i]) return false;
            return true;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int h = 17;
                // A polynomial hash over all 52 counts with multiplier 31; in the unchecked block
                // overflow wraps instead of throwing.
                for (int i = 0; i < cnts.Length; i++) h = h * 31 + cnts[i];
                return h;
            }
        }

        public override string ToString()
        {
            // 友好打印：123万 东南
            var sb = new StringBuilder();
            string[] numSuits = new[] { "万", "饼", "条" };
            for (int s = 0; s < NUM_NUMERIC_SUITS; s++)
            {
                int b = SUIT_BASES[s];
                var part = new StringBuilder();
                for (int r = 0; r < NUM_RANKS; r++)
                {
                    // Each rank is printed once per copy; for example, two 5-wan and one 6-wan
                    // give "556万".
                    for (int k = 0; k < cnts[b + r]; k++) part.Append(r + 1);
                }
                if (part.Length > 0) sb.Append(part).Append(numSuits[s]).Append(' ');
            }
            string[] honorNames = new[] { "东", "南", "西", "北", "白", "发", "中" };
            var honor = new StringBuilder();
            for (int h = 0; h < HONOR_INDICES.Length; h++)
            {
                for (int k = 0; k < cnts[HONOR_INDICES[h]]; k++) honor.Append(honorNames[h]);
            }
            if (honor.Length > 0) sb.Append(honor).Append(' ');
            // TrimEnd removes the trailing space, and an empty stack prints an empty string.
            return sb.ToString().TrimEnd();
        }


    }
}
