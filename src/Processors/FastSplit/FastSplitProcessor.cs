/*
 * Splits a hand, given as tile IDs, into groupings of complete sets, two-tile partial sets and an
 * optional pair, and keeps only the groupings with the lowest xiangting count. FastSplit first
 * fills two static caches with every set and every partial set the whole hand can form. The split
 * helpers draw their choices from these caches, so the caches must be filled before any helper
 * runs. Groupings grow breadth-first, one shape per round, and duplicates are dropped after each
 * round. A headless pass and a headed pass are merged, scored by CalcXiangTingCount and filtered
 * down to the minimum score.
 */
namespace MahjongAI.Processors.FastSplit
{
    using System;
    using System.Collections.Generic;
    using MahjongAI.MahjongContext;
    using MahjongAI.StandardMahjong;

    /// <summary>
    /// All members are static and share the two caches above, which each FastSplit call overwrites
    /// for the current hand.
    /// </summary>
    internal class FastSplitProcessor
    {
        /// <summary>
        /// 保存所有搭子的临时缓存，用于后续拆分计算
        /// </summary>
        static List<TileStackEx>? tempDaZiRange;

        /// <summary>
        /// 保存所有面子（刻子、顺子）的临时缓存，用于后续拆分计算
        /// </summary>
        static List<TileStackEx>? tempFaceRange;


        public static void Run(CalcContext calcContext)
        {
            calcContext.splitResultEx = FastSplit(calcContext.handIDs, calcContext.fuLouCount);
        }

        /// <summary>
        /// 快速拆分手牌（通过预定义的模式和优先级选择最佳拆分方案）
        /// </summary>
        /// <param name="handIDs"></param>
        /// <param name="fuLouCount"></param>
        /// <returns></returns>
        static List<HandSplitterPatternEx> FastSplit(List<MahjongID> handIDs, int fuLouCount)
        {
            var ret = new List<HandSplitterPatternEx>();

            var initTileStack = new TileStackEx(handIDs);

            // Both caches are built from the full hand. Later steps test each cached shape against
            // a branch's remaining tiles with IsContain, so a shape is only offered while its
            // tiles are still held.
            tempFaceRange = FastEnumAllFaces(initTileStack);
            tempDaZiRange = FastEnumAllDaZis(initTileStack);

            var r1 = FastHandSplitWithoutHead(initTileStack);
            // Headless groupings for which IsHasHeadInDazi is true are dropped here, since the
            // headed pass already takes every pair as the head.
            FastRemove(r1, p => p.IsHasHeadInDazi());
            var r2 = FastHandSplitWithHead(initTileStack);
            ret.AddRange(r1);
            ret.AddRange(r2);

            // Scoring writes xiangTingCount onto each grouping, and the filter below reads that
            // field, so scoring must run first.
            int minXiangTingCount = CalcXiangTingCount(ret, fuLouCount);

            FastRemove(ret, p => p.xiangTingCount != minXiangTingCount);
            return ret;
        }

        /// <summary>
        /// 计算拆分方案的"向听数"（即需要多少摸牌能胡）
        /// 值越小表示越接近胡牌，计算公式基于面子、搭子、对子的数量关系
        /// </summary>
        /// <param name="patterns"></param>
        /// <param name="fuLouCount"></param>
        /// <returns></returns>
        static int CalcXiangTingCount(List<HandSplitterPatternEx> patterns, int fuLouCount)
        {
            // 9999 acts as a sentinel larger than any reachable score; an empty list returns it
            // unchanged.
            int minXiangTingCount = 9999;
            for (int i = 0; i < patterns.Count; i++)
            {
                var pattern = patterns[i];
                int count = pattern.faceList.Count + fuLouCount;
                if (!pattern.IsHasHead())
                {
                    // Declared melds count as finished sets. Each set lowers the count by two and
                    // each partial by one, with partials capped at the sets still missing (4 -
                    // count). For example 2 sets, no melds, no pair and 3 partials give 8 - 4 -
                    // min(2, 3) = 2.
                    pattern.xiangTingCount = 8 - count * 2 - Math.Min(4 - count, pattern.daziList.Count);
                }
                else
                {
                    // A pair lowers the start from 8 to 7; for example 3 sets, a pair and 2
                    // partials give 7 - 6 - min(1, 2) = 0.
                    pattern.xiangTingCount = 7 - count * 2 - Math.Min(4 - count, pattern.daziList.Count);
                }
                if (pattern.xiangTingCount < minXiangTingCount) minXiangTingCount = pattern.xiangTingCount;
            }
            return minXiangTingCount;
        }

        /// <summary>
        /// 尝试将手牌拆分为面子组合（刻子/顺子），不强制包含雀头
        /// </summary>
        /// <param name="initTileStack"></param>
        /// <returns></returns>
        static List<HandSplitterPatternEx> FastHandSplitWithoutHead(TileStackEx initTileStack)
        {
            var ret = new List<HandSplitterPatternEx>();

            // Sets are split first, and partials are then taken only from the tiles that each set
            // grouping leaves over.
            var r1 = FastHandSplitFace(initTileStack);

            foreach (var r in r1)
            {
                var r2 = FastHandSplitDazi(r.remainTileStack);
                foreach (var v in r2)
                {
                    // The same faceList instance is assigned to every partial grouping built from
                    // r, so changing one grouping's faceList in place would change its siblings
                    // too.
                    v.faceList = r.faceList;
                    ret.Add(v);
                }
            }

            return ret;
        }

        /// <summary>
        /// 尝试将手牌拆分为"雀头+面子+搭子"的组合形式
        /// 遍历所有可能的雀头候选，确保包含有效的雀头
        /// </summary>
        /// <param name="initTileStack"></param>
        /// <returns></returns>
        static List<HandSplitterPatternEx> FastHandSplitWithHead(TileStackEx initTileStack)
        {
            var ret = new List<HandSplitterPatternEx>();
            var headList = FastEnumAllHead(initTileStack);
            foreach (TileStackEx head in headList)
            {
                // The pair is subtracted from a TileStackEx built from the full hand, so
                // initTileStack stays available for the next head candidate.
                var remainTileStack = new TileStackEx(initTileStack);
                remainTileStack.Sub(head);
                var patterns = FastHandSplitWithoutHead(remainTileStack);
                foreach (var v in patterns) v.head = head;
                ret.AddRange(patterns);
            }

            // Among headed groupings, only those with the most sets survive, whichever head they
            // used; if one head allows 3 sets and another 2, every 2-set grouping is dropped. A
            // hand with no pair leaves the list empty and nothing is removed.
            int maxFaceCount = 0;
            foreach (HandSplitterPatternEx p in ret)
            {
                if (p.faceList.Count > maxFaceCount)
                    maxFaceCount = p.faceList.Count;
            }
            FastRemove(ret, p => maxFaceCount != p.faceList.Count);
            return ret;

        }

        /// <summary>
        /// 过滤并移除满足指定条件的元素（类似 List.RemoveAll 但 GC 开销更小）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="predicate"></param>
        static void FastRemove<T>(List<T> list, Func<T, bool> predicate)
        {
            // Stable compaction: kept items are copied forward in their original order, then the
            // tail is cut in one RemoveRange. For example [a, b, c] with b removed ends with write
            // = 2 and becomes [a, c].
            int write = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (!predicate(list[i]))
                    list[write++] = list[i];
            }
            list.RemoveRange(write, list.Count - write);
        }

        /// <summary>
        /// 检查列表中的每个牌组是否都与指定牌组有相同的牌，用于验证拆分的合法性
        /// </summary>
        /// <param name="faces"></param>
        /// <param name="dstFace"></param>
        /// <returns></returns>
        static bool IsAllContainSameTile(List<TileStackEx> faces, TileStackEx dstFace)
        {
            // An empty list yields true, so the first usable shape a finder meets is always
            // accepted.
            foreach (var face in faces)
            {
                if (!IsContainSameTile(face, dstFace)) return false;
            }
            return true;
        }

        /// <summary>
        /// 检查两个牌组是否都包含相同的牌（任意牌ID在两组中都出现）
        /// </summary>
        /// <param name="face1"></param>
        /// <param name="face2"></param>
        /// <returns></returns>
        static bool IsContainSameTile(TileStackEx face1, TileStackEx face2)
        {
            for (int i = 0; i < face1.cnts.Length; i++)
            {
                if (face1.cnts[i] > 0 && face2.cnts[i] > 0) return true;
            }
            return false;
        }

        /// <summary>
        /// 通过比较面子或搭子来移除重复的拆分方案，确保结果列表中不会有重复
        /// </summary>
        /// <param name="patterns"></param>
        /// <param name="selector"></param>
        static void RemoveDuplicates(List<HandSplitterPatternEx> patterns, Func<HandSplitterPatternEx, List<TileStackEx>> selector)
        {
            if (patterns.Count <= 1) return;

            int write = 0;
            for (int i = 0; i < patterns.Count; i++)
            {
                var current = patterns[i];
                bool isDuplicate = false;

                // Each item is checked only against items already kept (below write), so the first
                // of any duplicates survives; the cost grows with the square of the list size.
                for (int j = 0; j < write; j++)
                {
                    if (AreTileStackExListsEqual(selector(patterns[j]), selector(current)))
                    {
                        isDuplicate = true;
                        break;
                    }
                }

                if (!isDuplicate)
                {
                    patterns[write++] = current;
                }
            }
            patterns.RemoveRange(write, patterns.Count - write);
        }

        /// <summary>
        /// 比较两个TileStackEx列表是否完全相同（用于去重）
        /// </summary>
        /// <param name="list1"></param>
        /// <param name="list2"></param>
        /// <returns></returns>
        static bool AreTileStackExListsEqual(List<TileStackEx> list1, List<TileStackEx> list2)
        {
            if (list1.Count != list2.Count) return false;

            // Lists are compared position by position with TileStackEx's != operator, so the same
            // shapes in a different order count as different. The split steps insert shapes
            // through AddFaceWithSort and AddDaziWithSort.
            for (int i = 0; i < list1.Count; i++)
            {
                if (list1[i] != list2[i]) return false; // 直接使用!=比较，避免虚方法调用
            }
            return true;
        }

        /// <summary>
        /// 将手牌拆分为搭子的方法
        /// </summary>
        /// <param name="initTileStack"></param>
        /// <returns></returns>
        static List<HandSplitterPatternEx> FastHandSplitDazi(TileStackEx initTileStack)
        {
            var ret = new List<HandSplitterPatternEx>() { new HandSplitterPatternEx() };
            ret[0].remainTileStack = initTileStack;
            // Each round expands every grouping from the previous round by one partial, for at
            // most 7 rounds.
            for (int i = 0; i < 7; i++)
            {
                int maxCnt = ret.Count;
                for (int j = 0; j < maxCnt; j++)
                {
                    FastSplitDaziOnce(ret, j);
                }
                // If no grouping took another partial, the previous round is the result. Otherwise
                // the whole previous round is dropped, including any grouping that found no
                // partial while others did.
                if (maxCnt == ret.Count) break;
                ret.RemoveRange(0, maxCnt);
                RemoveDuplicates(ret, p => p.daziList);
            }

            return ret;
        }

        /// <summary>
        /// 尝试从指定索引的手牌拆分中进一步拆分出搭子的方法
        /// </summary>
        /// <param name="handSplitterPatterns"></param>
        /// <param name="index"></param>
        static void FastSplitDaziOnce(List<HandSplitterPatternEx> handSplitterPatterns, int index)
        {
            var tmp = handSplitterPatterns[index];
            var daziRange = FastFindAllDaZis(tmp.remainTileStack);
            if (daziRange.Count == 0) return;

            //对搭子可能性迭代
            foreach (var daZi in daziRange)
            {
                var splitterPattern = new HandSplitterPatternEx();
                splitterPattern.daziList.AddRange(tmp.daziList);
                // The partial list is copied with AddRange so siblings never share it, and the
                // remaining stack is rebuilt from the parent's before Sub.
                splitterPattern.AddDaziWithSort(daZi);
                splitterPattern.remainTileStack = new TileStackEx(tmp.remainTileStack);
                splitterPattern.remainTileStack.Sub(daZi);
                handSplitterPatterns.Add(splitterPattern);
            }
        }

        /// <summary>
        /// 从手牌中查找出所有可能的搭子的方法
        /// </summary>
        /// <param name="tileStack"></param>
        /// <returns></returns>
        static List<TileStackEx> FastFindAllDaZis(TileStackEx tileStack)
        {
            var r = new List<TileStackEx>();

            // Cached shapes are visited in slot order. A shape is kept only if it is still held
            // and overlaps every shape kept so far. With two tiles at slot 0 and two at slot 5,
            // only the slot-0 pair is offered now, and the slot-5 pair is picked up in a later
            // round.
            for (int i = 0; i < tempDaZiRange!.Count; i++)
            {
                TileStackEx dazi = tempDaZiRange[i];
                if (tileStack.IsContain(dazi))
                {
                    if (IsAllContainSameTile(r, dazi))
                    {
                        r.Add(dazi);
                    }
                }
            }


            return r;
        }

        /// <summary>
        /// 枚举所有由两张牌构成的"搭子"（包括对子、顺子中的边张 / 坎张）
        /// </summary>
        /// <param name="tileStack"></param>
        /// <returns></returns>
        static List<TileStackEx> FastEnumAllDaZis(TileStackEx tileStack)
        {
            var ret = new List<TileStackEx>();
            for (int slot = 0; slot < tileStack.cnts.Length; slot++)
            {
                int cnt = tileStack.cnts[slot];
                if (cnt == 0) continue;
                // A count of 2 or more yields one pair shape, so counts of 3 or 4 still give only
                // one pair.
                if (cnt >= 2)
                {
                    var newS = new TileStackEx();
                    newS.cnts[slot] = 2;
                    ret.Add(newS);
                }
                // Slots above 30 are assumed to be honors and form no runs; slots 29 and 30 would read
                // two slots ahead, so cnts needs at least 33 entries.
                if (slot > 30) continue;
                // An adjacent shape needs only a tile at slot + 1, and a gap shape a tile at slot
                // + 2; tiles at slots 4 and 6 give {4, 6}.
                if (tileStack.cnts[slot + 1] > 0)
                {
                    var newS = new TileStackEx();
                    newS.cnts[slot] = 1;
                    newS.cnts[slot + 1] = 1;
                    ret.Add(newS);
                }
                if (tileStack.cnts[slot + 2] > 0)
                {
                    var newS = new TileStackEx();
                    newS.cnts[slot] = 1;
                    newS.cnts[slot + 2] = 1;
                    ret.Add(newS);
                }
            }
            return ret;
        }

        /// <summary>
        /// 枚举所有可能的"雀头"（对子）
        /// </summary>
        /// <param name="tileStack"></param>
        /// <returns></returns>
        static List<TileStackEx> FastEnumAllHead(TileStackEx tileStack)
        {
            var ret = new List<TileStackEx>();
            for (int slot = 0; slot < tileStack.cnts.Length; slot++)
            {
                // Each pair becomes a separate head candidate in FastHandSplitWithHead.
                if (tileStack.cnts[slot] >= 2)
                {
                    var newS = new TileStackEx();
                    newS.cnts[slot] = 2;
                    ret.Add(newS);
                }
            }
            return ret;
        }

        /// <summary>
        /// Uses the same breadth-first rounds as FastHandSplitDazi, but over complete sets and for
        /// at most 4 rounds, so a grouping holds at most four sets from the hand.
        /// </summary>
        static List<HandSplitterPatternEx> FastHandSplitFace(TileStackEx initTileStack)
        {
            var ret = new List<HandSplitterPatternEx>() { new HandSplitterPatternEx() };
            ret[0].remainTileStack = initTileStack;
            for (int i = 0; i < 4; i++)
            {
                int maxCnt = ret.Count;
                for (int j = 0; j < maxCnt; j++)
                {
                    FastSplitFaceOnce(ret, j);
                }
                if (maxCnt == ret.Count) break;
                ret.RemoveRange(0, maxCnt);
                RemoveDuplicates(ret, p => p.faceList);
            }
            return ret;
        }

        static void FastSplitFaceOnce(List<HandSplitterPatternEx> handSplitterPatterns, int index)
        {

            var tmp = handSplitterPatterns[index];
            var fromRange = FastFindAllConflictFaces(tmp.remainTileStack);
            if (fromRange.Count == 0) return;

            foreach (var from in fromRange)
            {
                var splitterPattern = new HandSplitterPatternEx();
                splitterPattern.faceList.AddRange(tmp.faceList);
                splitterPattern.AddFaceWithSort(from);
                splitterPattern.remainTileStack = new TileStackEx(tmp.remainTileStack);
                splitterPattern.remainTileStack.Sub(from);
                handSplitterPatterns.Add(splitterPattern);
            }
        }

        /// <summary>
        /// Like FastFindAllDaZis, but over cached sets: sets competing for shared tiles are
        /// branched together, while unrelated sets wait for later rounds.
        /// </summary>
        static List<TileStackEx> FastFindAllConflictFaces(TileStackEx tileStack)
        {
            var r = new List<TileStackEx>();

            for (int i = 0; i < tempFaceRange!.Count; i++)
            {
                TileStackEx face = tempFaceRange[i];
                if (tileStack.IsContain(face))
                {
                    if (IsAllContainSameTile(r, face)) r.Add(face);
                }
            }

            return r;
        }

        static List<TileStackEx> FastEnumAllFaces(TileStackEx tileStack)
        {
            var ret = new List<TileStackEx>();
            for (int slot = 0; slot < tileStack.cnts.Length; slot++)
            {
                if (tileStack.cnts[slot] == 0) continue;
                if (tileStack.cnts[slot] >= 3)
                {
                    // The nested initializer writes into the cnts array that the parameterless
                    // constructor provides; it does not replace that array.
                    ret.Add(new TileStackEx() { cnts = { [slot] = 3 } });
                }
                if (slot > 30) continue;
                // This only checks counts at consecutive slots; any rule against runs crossing suits
                // must come from the slot layout.
                if (tileStack.cnts[slot + 1] > 0 && tileStack.cnts[slot + 2] > 0)
                {
                    // One tile each at slots 3, 4 and 5 yields this run only when the loop is at
                    // slot 3, because slots 4 and 5 find no third tile above them.
                    ret.Add(new TileStackEx() { cnts = { [slot] = 1, [slot + 1] = 1, [slot + 2] = 1 } });
                }
            }
            return ret;
        }
    }
}
