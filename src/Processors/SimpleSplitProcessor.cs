/*
 * Works out, for each suit of a hand, how many faces (three-tile sets) and dazi (two-tile partial
 * sets) its tiles can form, both with and without setting a pair aside as the head, and stores
 * these counts on the calc context. Run splits the hand IDs into four suit lists by numeric value.
 * Each suit is recomputed only when its tile-count key differs from the key saved in the context's
 * HandSplitResult. Numbered suits are counted through LocalTileStack, which keeps nine slot counts
 * and threshold bitmasks: a round-by-round face search runs first, then a memoised recursion
 * counts dazi on what is left. Honor tiles are counted only by groups of identical tiles, and the
 * static lists, memo table and candidate caches are shared by every call and reset before each
 * use.
 */
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using MahjongAI.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace MahjongAI.Processors
{
    // 最大面子、搭子次数存在问题，主要目前只考虑最大面子+最大搭子的方式，且只根据牌的组合情况确定次数，并不考虑在合法状态（规则）下最优解。
    // 比如手牌为112233444556，理想状态下最优解应该为489，即112+233+444，然后3个搭子。
    // 但目前的最优解为428，即最大面子4次，其中第一轮分解面子时，会优先分解【123】，结果就得到了44456这样的组合，最后搭子数为2.
    // 可以分析出，4次面子分解中，第一次分解出了123面子，后面没法再组成233、444，从面子角度会使用掉多的牌，所以会导致问题。
    internal static class SimpleSplitProcessor
    {
        /// <summary>
        /// Reused by QuickHandSplitFace to drop patterns whose remaining tiles match a pattern
        /// already kept; it is cleared before each round.
        /// </summary>
        private static readonly HashSet<int> seenIDs = new HashSet<int>();
        /// <summary>
        /// Sixteen three-tile patterns built once in Init: nine triplets (count 3 in one slot),
        /// then seven runs over three adjacent slots.
        /// </summary>
        private static readonly List<LocalTileStack> FACE_TILE_STACKS = new List<LocalTileStack>();
        /// <summary>
        /// Faces that fit the first stack of a search. Every later stack is a subset of that stack,
        /// so only these faces can still fit. Null means the next lookup scans the full list and
        /// records what it finds.
        /// </summary>
        private static List<LocalTileStack> tempFaceRange = null;
        /// <summary>
        /// Twenty-four two-tile patterns in slot order: for each slot a pair, then the adjacent two
        /// (slots 0–7), then the one-gap two (slots 0–6).
        /// </summary>
        private static readonly List<LocalTileStack> DAZI_TILE_STACKS = new List<LocalTileStack>();
        /// <summary>
        /// Works like tempFaceRange, but it is reset for each pattern whose dazi count is taken.
        /// </summary>
        private static List<LocalTileStack> tempDaZiRange = null;
        /// <summary>
        /// Maps a BuildKey count encoding to the best dazi count for those tiles. The key fixes
        /// every slot count, so one table serves all patterns of a CalcMaxFaceDaziCnt call.
        /// </summary>
        private static readonly Dictionary<int, int> memo = new Dictionary<int, int>();

        /// <summary>
        /// BuildSplitResult has to run before the suit steps, because they dereference splitResult
        /// with !. The four suit steps write separate fields, so their order does not matter.
        /// </summary>
        public static void Run(CalcContext calcContext)
        {
            // splitResult persists on the context so the per-suit keys can skip repeated work.
            // It is created only once.
            if (calcContext.splitResult == null)
                BuildSplitResult(calcContext);

            // Each call allocates four fresh lists, and a suit with no tiles gets an empty list.
            SplitBySuits(
                calcContext.handIDs,
                out var handTiles_WAN,
                out var handTiles_BING,
                out var handTiles_TIAO,
                out var handTiles_ZI
            );

            SplitForWan(calcContext, handTiles_WAN);
            SplitForBing(calcContext, handTiles_BING);
            SplitForTiao(calcContext, handTiles_TIAO);
            SplitForZiPai(calcContext, handTiles_ZI);
        }

        /// <summary>
        /// Runs Init once before the class is first used, so the pattern lists are full before any
        /// search.
        /// </summary>
        static SimpleSplitProcessor()
        {
            Init();
        }

        private static void Init()
        {
            // 面子
            for (int i = 0; i < 9; i++)
            {
                // Writing through the indexer also sets the ge masks that IsContain reads. The
                // pattern's ID stays 0 because it is only matched, never deduplicated.
                var tileStack = new LocalTileStack();
                tileStack[i] = 3;
                FACE_TILE_STACKS.Add(tileStack);
            }
            // Runs start at slots 0..6 so that slot i+2 stays inside the nine counts.
            for (int i = 0; i < 7; i++)
            {
                var tileStack = new LocalTileStack();
                tileStack[i] = 1;
                tileStack[i + 1] = 1;
                tileStack[i + 2] = 1;
                FACE_TILE_STACKS.Add(tileStack);
            }

            // 搭子
            for (int i = 0; i < 9; i++)
            {
                var tileStack = new LocalTileStack();
                tileStack[i] = 2;
                DAZI_TILE_STACKS.Add(tileStack);

                // An adjacent two needs slot i+1 ≤ 8 and a one-gap two needs slot i+2 ≤ 8.
                if (i < 8)
                {
                    tileStack = new LocalTileStack();
                    tileStack[i] = 1;
                    tileStack[i + 1] = 1;
                    DAZI_TILE_STACKS.Add(tileStack);
                }
                if (i < 7)
                {
                    tileStack = new LocalTileStack();
                    tileStack[i] = 1;
                    tileStack[i + 2] = 1;
                    DAZI_TILE_STACKS.Add(tileStack);
                }
            }
        }

        /// <summary>
        /// A new result starts with every suit key at 0, so every non-empty suit is computed on the
        /// first Run.
        /// </summary>
        private static void BuildSplitResult(CalcContext ctx)
        {
            ctx.splitResult = new HandSplitResult();
        }

        /// <summary>
        /// Values below 10 go to wan, a tens digit of 1 goes to bing, 2 goes to tiao, and
        /// everything else (30 and up) goes to zi. Input order is kept within each list. Example:
        /// 5→wan, 13→bing, 27→tiao, 31→zi.
        /// </summary>
        private static void SplitBySuits(
            IReadOnlyList<MahjongID> src,
            out List<MahjongID> wan,
            out List<MahjongID> bing,
            out List<MahjongID> tiao,
            out List<MahjongID> zi)
        {
            wan = new List<MahjongID>();
            bing = new List<MahjongID>();
            tiao = new List<MahjongID>();
            zi = new List<MahjongID>();

            for (int i = 0; i < src.Count; i++)
            {
                var id = src[i];
                int v = (int)id;

                if (v < 10) { wan.Add(id); continue; }

                int suit = v / 10;
                if (suit == 1) bing.Add(id);
                else if (suit == 2) tiao.Add(id);
                else zi.Add(id);
            }
        }

        private static void SplitForWan(
            CalcContext ctx,
            List<MahjongID> handTiles_WAN)
        {
            // The null-forgiving operator relies on Run having built splitResult. Called on a
            // fresh context, the key comparison below would throw.
            var s = ctx.splitResult!;

            // The cache is keyed by the suit's tiles (SuitKey), so a changed suit is split again
            // even when its count stays the same. An empty suit's key of 0 matches the starting
            // value, so it is never computed and its defaults stay in place.
            long key = SuitKey(handTiles_WAN);
            if (key == s.suitKey_Wan)
                return;

            s.suitKey_Wan = key;

            // One stack is built here and passed to both counts. Each count puts back any slot it
            // changes before returning, so the second count sees the original tiles.
            var tileStack = new LocalTileStack(handTiles_WAN);

            // 无雀头的情况
            var maxFaceDazi = CalcMaxFaceDaziCnt(tileStack);
            // 有雀头的情况
            var maxFaceDaziWithHead = CalcMaxFaceDaziCntWithHead(tileStack);

            // isHasHead is false only when no slot holds two tiles, and the with-head pair is then
            // (0, 0).
            s.HuaSeSplitResult_万.isHasHead = maxFaceDaziWithHead.Item1;
            s.HuaSeSplitResult_万.maxFaceDaziCntWithHead = (maxFaceDaziWithHead.Item2, maxFaceDaziWithHead.Item3);
            s.HuaSeSplitResult_万.maxFaceDaziCnt = maxFaceDazi;
        }

        private static void SplitForBing(
            CalcContext ctx,
            List<MahjongID> handTiles_BING)
        {
            var s = ctx.splitResult!;

            long key = SuitKey(handTiles_BING);
            if (key == s.suitKey_Bing)
                return;

            s.suitKey_Bing = key;

            var tileStack = new LocalTileStack(handTiles_BING);

            // 无雀头的情况
            var maxFaceDazi = CalcMaxFaceDaziCnt(tileStack);
            // 有雀头的情况
            var maxFaceDaziWithHead = CalcMaxFaceDaziCntWithHead(tileStack);

            s.HuaSeSplitResult_饼.isHasHead = maxFaceDaziWithHead.Item1;
            s.HuaSeSplitResult_饼.maxFaceDaziCntWithHead = (maxFaceDaziWithHead.Item2, maxFaceDaziWithHead.Item3);
            s.HuaSeSplitResult_饼.maxFaceDaziCnt = maxFaceDazi;
        }

        private static void SplitForTiao(
            CalcContext ctx,
            List<MahjongID> handTiles_TIAO)
        {
            var s = ctx.splitResult!;

            // Tiao IDs land on the same key bits as wan (ID % 20 gives 0..9). This does not
            // matter, because each suit's key is compared only with its own field.
            long key = SuitKey(handTiles_TIAO);
            if (key == s.suitKey_Tiao)
                return;

            s.suitKey_Tiao = key;

            var tileStack = new LocalTileStack(handTiles_TIAO);

            // 无雀头的情况
            var maxFaceDazi = CalcMaxFaceDaziCnt(tileStack);
            // 有雀头的情况
            var maxFaceDaziWithHead = CalcMaxFaceDaziCntWithHead(tileStack);

            s.HuaSeSplitResult_条.isHasHead = maxFaceDaziWithHead.Item1;
            s.HuaSeSplitResult_条.maxFaceDaziCntWithHead = (maxFaceDaziWithHead.Item2, maxFaceDaziWithHead.Item3);
            s.HuaSeSplitResult_条.maxFaceDaziCnt = maxFaceDazi;
        }

        private static void SplitForZiPai(
            CalcContext ctx,
            List<MahjongID> handTiles_ZI)
        {
            var s = ctx.splitResult!;

            long key = SuitKey(handTiles_ZI);
            if (key == s.suitKey_Zi)
                return;

            // Honor tiles are grouped only by identical ID, and no runs are formed. A group of
            // exactly two counts as a dazi, and a group of three or more counts as a face. When
            // both kinds exist, a pair becomes the head and every triplet stays a face. Example:
            // two pairs and one triplet give (1, 1) with a head and (1, 2) without.
            s.suitKey_Zi = key;

            // 快速统计：将牌数 & 刻子数
            var (cnt2, cnt3p) = CountZiPairsAndTriplets(handTiles_ZI);

            // 有头
            if (cnt2 > 0 && cnt3p > 0)
            {
                // 将对子用作雀头，得到 最大面子数 和 最大搭子数
                s.HuaSeSplitResult_字牌.isHasHead = true;
                // 有雀头时，最大面子数 & 最大搭子数
                s.HuaSeSplitResult_字牌.maxFaceDaziCntWithHead = (cnt3p, cnt2 - 1);
                // 没有雀头时，最大面子数 & 最大搭子数
                s.HuaSeSplitResult_字牌.maxFaceDaziCnt = (cnt3p, cnt2);
            }
            // 只有3
            else if (cnt3p > 0)
            {
                // With no pair, one triplet is given up to form the head, so the with-head face
                // count drops by one. Example: two triplets give (1, 0) with a head and (2, 0)
                // without.
                s.HuaSeSplitResult_字牌.isHasHead = true;
                // 有雀头时，最大面子数 & 最大搭子数
                s.HuaSeSplitResult_字牌.maxFaceDaziCntWithHead = (cnt3p - 1, 0);
                // 没有雀头时，最大面子数 & 最大搭子数
                s.HuaSeSplitResult_字牌.maxFaceDaziCnt = (cnt3p, 0);
            }
            // 只有2
            else if (cnt2 > 0)
            {
                // One pair becomes the head and the others stay dazi. Example: three pairs give
                // (0, 2) with a head and (0, 3) without.
                s.HuaSeSplitResult_字牌.isHasHead = true;
                // 有雀头时，最大面子数 & 最大搭子数
                s.HuaSeSplitResult_字牌.maxFaceDaziCntWithHead = (0, cnt2 - 1);
                // 没有雀头时，最大面子数 & 最大搭子数
                s.HuaSeSplitResult_字牌.maxFaceDaziCnt = (0, cnt2);
            }
            // 啥都没有
            else
            {
                // No two tiles share an ID, so no head, face or dazi can be formed.
                s.HuaSeSplitResult_字牌.isHasHead = false;
                // 有雀头时，最大面子数 & 最大搭子数
                s.HuaSeSplitResult_字牌.maxFaceDaziCntWithHead = (0, 0);
                // 没有雀头时，最大面子数 & 最大搭子数
                s.HuaSeSplitResult_字牌.maxFaceDaziCnt = (0, 0);
            }
        }

        /// <summary>
        /// 花色内容的键：每种牌的张数占 3 bit，位置取 ID % 20（同一花色内各不相同）
        /// </summary>
        private static long SuitKey(List<MahjongID> tiles)
        {
            // Each tile adds 1 to its 3-bit field, so the key is a per-slot count that ignores
            // tile order. Counts up to 7 fit without carrying into the next field. Example: wan
            // 1,1,2 → (2<<3) + (1<<6) = 80.
            long key = 0;
            foreach (var id in tiles) key += 1L << ((int)id % 20 * 3);
            return key;
        }

        /// <summary>
        /// 计算无雀头时，最大面子数和最大搭子数（优先更大面子数，如果面子数一样，则选更大搭子数）
        /// </summary>
        private static (int, int) CalcMaxFaceDaziCnt(LocalTileStack tileStack)
        {
            // Every returned pattern carries the same, largest face count found, so the first
            // one's count stands for all of them.
            List<HandSplitterPattern> handSplitterPatterns = QuickHandSplitFace(tileStack);
            int quickFaceCount = handSplitterPatterns[0].faceCount; // 面子数

            // The memo is cleared once here, not per pattern, so patterns that reach the same
            // remaining tiles reuse each other's results.
            memo.Clear();
            int quickDaziCount = 0;  // 搭子数
            foreach (var handSplitterPattern in handSplitterPatterns)
            {
                // Each pattern leaves different tiles, so the dazi candidate cache is rebuilt from
                // this pattern's own stack.
                tempDaZiRange = null;
                int daziCount = QuickSplitDazi(handSplitterPattern.tileStack);

                // Dazi are maximised only among patterns that already have the largest face count,
                // which puts faces first.
                if (daziCount > quickDaziCount)
                    quickDaziCount = daziCount;
            }

            return (quickFaceCount, quickDaziCount);
        }

        private static List<HandSplitterPattern> QuickHandSplitFace(LocalTileStack initTileStack)
        {
            // Round 0 starts from the caller's own stack, not a copy. Children are copies, so the
            // caller's counts are never changed here.
            List<HandSplitterPattern> handSplitterPatterns = new List<HandSplitterPattern>()
            {
                new HandSplitterPattern()
                {
                    faceCount = 0,
                    tileStack = initTileStack
                }
            };
            // Reset so that the first QuickFindAllFaces call records the faces that fit this
            // initial stack.
            tempFaceRange = null;

            int maxFaceCount = 0;
            // Each round removes one more face from every surviving pattern, so at most four faces
            // are found. Example for 111234: round 0 gives 234, 114 and 111 at one face. Round 1
            // empties both 234 and 111 at two faces, and dedup merges them. Round 2 finds no face
            // and stops at 2.
            for (int count = 0; count < 4; count++)
            {
                // size is fixed before splitting, so children appended during this round are not
                // split until the next round.
                int size = handSplitterPatterns.Count;
                for (int i = 0; i < size; i++)
                    QuickSplitFace(handSplitterPatterns, i);

                int newMax = 0;
                for (int i = 0; i < handSplitterPatterns.Count; i++)
                    if (handSplitterPatterns[i].faceCount > newMax) newMax = handSplitterPatterns[i].faceCount;

                // 剪枝：无法提升上限
                if (newMax == maxFaceCount)
                {
                    // No pattern gained a face, so no child was added, and the list already holds
                    // only patterns at the max.
                    break;
                }
                // 保留上一轮的结果
                maxFaceCount = newMax;

                // 只保留到当前为止能拿到的最大面子数的牌型，减少下一轮的爆炸
                int wptr = 0;
                // Compacts the list in place. Last round's parents and any child below newMax are
                // dropped.
                for (int i = 0; i < handSplitterPatterns.Count; i++)
                    if (handSplitterPatterns[i].faceCount == newMax)
                        handSplitterPatterns[wptr++] = handSplitterPatterns[i];
                handSplitterPatterns.RemoveRange(wptr, handSplitterPatterns.Count - wptr);

                // 去重（按 ID）
                seenIDs.Clear();
                var dedup = new List<HandSplitterPattern>();
                for (int i = 0; i < handSplitterPatterns.Count; i++)
                {
                    var p = handSplitterPatterns[i];
                    p.tileStack.UpdateID();
                    // Patterns with the same remaining counts get the same ID and the same
                    // faceCount, so keeping only the first loses nothing.
                    if (seenIDs.Add(p.tileStack.ID)) dedup.Add(p);
                }
                handSplitterPatterns = dedup;
            }
            return handSplitterPatterns;
        }

        /// <summary>
        /// 计算有雀头时，最大面子数和最大搭子数（优先更大面子数，如果面子数一样，则选更大搭子数）
        /// </summary>
        private static (bool, int, int) CalcMaxFaceDaziCntWithHead(LocalTileStack tileStack)
        {
            // Tries every slot holding two or more tiles as the head and keeps the best (face,
            // dazi) pair, faces first. With no such slot it returns (false, 0, 0).
            bool hasHead = false;
            int maxFaceCount = 0;
            int maxDaziAtFaceMax = 0;

            for (int k = 0; k < 9; k++)
            {
                // 无雀头
                if (tileStack[k] < 2) continue;

                // 有雀头
                hasHead = true;

                // 将第 k 种做雀头
                tileStack[k] -= 2;
                (int faceCount, int daziCount) = CalcMaxFaceDaziCnt(tileStack);
                // The slot is restored at once, so the next k and the caller see the original
                // counts.
                tileStack[k] += 2;

                // Example: heads giving (2,1), then (2,2), then (1,3) end at (2,2). The dazi count
                // only rises when the face counts tie.
                if (faceCount > maxFaceCount)
                {
                    maxFaceCount = faceCount;
                    maxDaziAtFaceMax = daziCount;
                }
                else if (faceCount == maxFaceCount && daziCount > maxDaziAtFaceMax)
                {
                    maxDaziAtFaceMax = daziCount;
                }
            }

            return (hasHead, maxFaceCount, maxDaziAtFaceMax);
        }

        private static void QuickSplitFace(List<HandSplitterPattern> handSplitterPatterns, int index)
        {
            // This only appends children. The parent stays in the list until the face-count filter
            // in QuickHandSplitFace removes it.
            var p = handSplitterPatterns[index];

            // 寻找所有可分解的面子
            var faces = QuickFindAllFaces(p.tileStack);
            if (faces.Count == 0) return;

            // 分解
            foreach (var face in faces)
            {
                var np = new HandSplitterPattern()
                {
                    faceCount = p.faceCount + 1,
                    tileStack = new LocalTileStack(p.tileStack)
                };
                // Sub does not update ID, so each child refreshes its ID after the face is
                // removed.
                np.tileStack.Sub(face);
                np.tileStack.UpdateID();

                handSplitterPatterns.Add(np);
            }
        }

        /// <summary>
        /// 查找所有可分解的面子
        /// </summary>
        /// <param name="tileStack"></param>
        /// <returns></returns>
        private static List<LocalTileStack> QuickFindAllFaces(LocalTileStack tileStack)
        {
            var list = new List<LocalTileStack>();
            // After the first call of a search, only faces that fit the initial stack are scanned,
            // because removing tiles never makes a new face fit.
            var src = tempFaceRange ?? FACE_TILE_STACKS;
            foreach (var d in src)
                if (tileStack.IsContain(d)) list.Add(d);  // list里收藏所有可分解的面子
            // The first result becomes the range. It is also returned to QuickSplitFace, which
            // only reads it.
            if (tempFaceRange == null) tempFaceRange = list;
            return list;
        }

        /// <summary>
        /// 快速计算搭子数量
        /// </summary>
        /// <param name="tileStack"></param>
        /// <returns></returns>
        private static int QuickSplitDazi(LocalTileStack tileStack)
        {
            // 使用记忆化
            int key = BuildKey(tileStack);
            // Memo hits skip both the candidate scan and the recursion below.
            if (memo.TryGetValue(key, out var cached)) return cached;

            // 寻找所有可分解的搭子
            var dazis = QuickFindAllDaZis(tileStack);

            if (dazis.Count == 0)
            {
                memo[key] = 0;
                return 0;
            }

            // 只保留第一个搭子及与其冲突的搭子（剪枝）
            var selected = dazis[0];
            // A dazi that does not conflict with the first one can still be taken after it, so
            // only the first dazi and those conflicting with it are tried at this step. Example,
            // one tile each of 1, 2, 3: the candidates are 12, 13 and 23, and both 13 and 23
            // conflict with 12. All three branches leave a single tile, so the result is 1.
            var good = new List<LocalTileStack>(1) { selected };

            for (int i = 1; i < dazis.Count; i++)
            {
                if (tileStack.IsDaziConflict(selected, dazis[i]))
                {
                    good.Add(dazis[i]);
                }
            }
            dazis = good;

            int max = 0;
            foreach (var dz in dazis)
            {
                tileStack.Sub(dz);
                int r = QuickSplitDazi(tileStack);
                // Sub and Add act on the same stack. Add restores it after the recursive call so
                // the next branch and the caller see the original counts. Only contained dazi are
                // subtracted, so counts stay at zero or above.
                tileStack.Add(dz);

                if (r > max) max = r;
            }

            // One for the dazi taken at this step, plus the best count from what remains.
            int best = max + 1;
            memo[key] = best;
            return best;
        }

        // 用 9 * 3 bit 编码
        private static int BuildKey(LocalTileStack ts)
        {
            // Uses three bits per slot, with slot 0 lowest, so nine slots take 27 bits. Example:
            // counts 2 and 1 in slots 0 and 1 → 2 + (1<<3) = 10. This is the same layout as
            // LocalTileStack.UpdateID.
            int v = 0;
            for (int i = 0; i < 9; i++) v |= ts[i] << (i * 3);
            return v;
        }

        /// <summary>
        /// 查找所有可分解的搭子
        /// </summary>
        /// <param name="tileStack"></param>
        /// <returns></returns>
        private static List<LocalTileStack> QuickFindAllDaZis(LocalTileStack tileStack)
        {
            var src = tempDaZiRange ?? DAZI_TILE_STACKS;
            // Candidates follow DAZI_TILE_STACKS order, so QuickSplitDazi's pivot is the earliest
            // match in that slot order.
            var list = new List<LocalTileStack>(src.Count);
            for (int i = 0; i < src.Count; i++)
            {
                var d = src[i];
                if (tileStack.IsContain(d))
                {
                    list.Add(d);
                }
            }
            // The first call for a pattern records its candidates. Deeper calls hold fewer tiles,
            // so scanning only these still finds every dazi that fits.
            if (tempDaZiRange == null) tempDaZiRange = list;
            return list;
        }

        private static (int pairs, int triplets) CountZiPairsAndTriplets(List<MahjongID> handTiles_ZI)
        {
            int pairs = 0, triplets = 0;

            // Groups by tile ID. A group of four counts as one triplet, and a single tile counts
            // as nothing.
            var groups = handTiles_ZI.GroupBy(t => t).Select(g => g.Count());
            foreach (var c in groups)
            {
                if (c == 2) pairs++;
                else if (c >= 3) triplets++;
            }
            return (pairs, triplets);
        }
    }

    // 局部 TileStack 实现
    internal sealed class LocalTileStack
    {
        /// <summary>
        /// Add, Sub and the indexer do not refresh ID, so it is current only after UpdateID, the
        /// list constructor or a copy of a current stack.
        /// </summary>
        public int ID; // bit 编码
        /// <summary>
        /// Slot counts 0..8. The ge masks below set bit i when slot i holds at least 1, 2, 3 or 4
        /// tiles, and UpdateBits keeps them in step with every count change.
        /// </summary>
        private byte[] cnts = new byte[9];

        // 结构 bit（每种牌是否构成某结构）
        private ushort ge1; // >=1
        private ushort ge2; // >=2
        private ushort ge3; // >=3
        private ushort ge4; // >=4

        public LocalTileStack() { }

        /// <summary>
        /// The slot is the last digit minus one, e.g. 13 → slot 2. IDs ending in 0 fall outside the
        /// slots and are skipped.
        /// </summary>
        public LocalTileStack(List<MahjongID> handTiles)
        {
            int len = handTiles.Count;
            for (int i = 0; i < len; i++)
            {
                int v = (int)handTiles[i];
                int idx = (v % 10) - 1;
                if (idx < 0 || idx >= 9) continue;

                byte before = cnts[idx];
                byte after = (byte)(before + 1);
                cnts[idx] = after;
                UpdateBits(idx, before, after);
            }

            UpdateID();
        }

        public LocalTileStack(LocalTileStack tileStack)
        {
            // Counts go into this instance's own array, so later changes to either stack do not
            // affect the other.
            Array.Copy(tileStack.cnts, cnts, cnts.Length);
            ID = tileStack.ID;

            ge1 = tileStack.ge1;
            ge2 = tileStack.ge2;
            ge3 = tileStack.ge3;
            ge4 = tileStack.ge4;
        }

        /// <summary>
        /// Writing a slot updates the masks but not ID.
        /// </summary>
        public byte this[int index]
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => Get(index);
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set => Set(index, value);
        }

        /// <summary>
        /// Adding back a stack that was subtracted restores both the counts and the masks.
        /// </summary>
        public void Add(LocalTileStack tileStack)
        {
            for (int i = 0; i < cnts.Length; i++)
            {
                byte before = cnts[i];
                byte after = (byte)(before + tileStack.cnts[i]);
                cnts[i] = after;
                UpdateBits(i, before, after);
            }
        }

        public void Sub(LocalTileStack tileStack)
        {
            for (int i = 0; i < cnts.Length; i++)
            {
                byte before = cnts[i];
                byte after = (byte)(before - tileStack.cnts[i]);
                cnts[i] = after;
                UpdateBits(i, before, after);
            }
        }

        private byte Get(int index)
        {
            return cnts[index];
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void Set(int index, byte count)
        {
            byte before = cnts[index];
            // An unchanged count needs no mask work.
            if (before == count) return;
            cnts[index] = count;
            UpdateBits(index, before, count);
        }

        /// <summary>
        /// Each mask records whether a slot reaches a threshold, so this test equals a per-slot
        /// count comparison for counts up to 4. Example: a hand with 2 in slot 4 lacks ge3 bit 4,
        /// so the triplet there is rejected while the pair passes.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsContain(LocalTileStack tileStack)
        {
            // 对于每个结构（>=1, >=2, >=3, >=4），如果对方有但本牌没有，则不包含
            return ((tileStack.ge1 & ~ge1) | (tileStack.ge2 & ~ge2)
                  | (tileStack.ge3 & ~ge3) | (tileStack.ge4 & ~ge4)) == 0;
        }

        /// <summary>
        /// 判断搭子是否冲突，即两个搭子的牌之和大于原本扣除搭子的牌.<br/>
        /// 比如：11 22 3 大于 手牌 11233 ，则判定为冲突。
        /// </summary>
        /// <param name="dazi1"></param>
        /// <param name="dazi2"></param>
        /// <returns></returns>
        public bool IsDaziConflict(LocalTileStack dazi1, LocalTileStack dazi2)
        {
            byte[] cnts1 = dazi1.cnts;
            byte[] cnts2 = dazi2.cnts;
            byte[] cnts = this.cnts; // 当前手牌

            for (int i = 0; i < cnts.Length; i++)
            {
                if (cnts1[i] + cnts2[i] > cnts[i])
                    return true;
            }
            return false;
        }

        /// <summary>
        /// number is 1-based (1..9 → slots 0..8). IsHasShunZi rejects any number above 7 before
        /// reading slots number-1 to number+1.
        /// </summary>
        public bool IsHasKeZi(int number) => cnts[number - 1] >= 3;
        public bool IsHasShunZi(int number) => number <= 7 && cnts[number - 1] > 0 && cnts[number] > 0 && cnts[number + 1] > 0;

        /// <summary>
        /// Writes each slot number once per tile. Example: counts 2 and 1 in slots 0 and 1 → "112".
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            for (int i = 0; i < cnts.Length; i++)
            {
                for (int k = 0; k < cnts[i]; k++) sb.Append(i + 1);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Call this after Sub, Add or indexer writes and before ID is read, since those writes
        /// leave it stale.
        /// </summary>
        public void UpdateID()
        {
            // bit 计算方式
            ID = 0;
            for (int i = 0; i < cnts.Length; i++) ID |= cnts[i] << (i * 3);
        }

        #region 内部实现

        /// <summary>
        /// 单索引更新：根据牌数变化 before/after 更新本索引在 ge1..ge4 的位
        /// 规则（结构门槛）：
        ///  - after == 0  → 清掉 ge1..ge4 的该位（包括 ge4）
        ///  - after >= 1  → 置位 ge1
        ///  - after >= 2  → 置位 ge2
        ///  - after >= 3  → 置位 ge3
        ///  - after >= 4  → 置位 ge4
        /// 使用单次计算 mask + 仅在必要时写入的方式，提高效率。
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void UpdateBits(int index, byte before, byte after)
        {
            // A mask bit changes only when a count crosses its threshold. Example: going from 2 to
            // 4 sets ge3 and ge4 and leaves ge1 and ge2 alone.
            if (before == after) return;

            // 计算要修改的单比特 mask
            ushort mask = (ushort)(1 << index);

            // ge1 >= 1 : before <1 && after >=1 → set
            //            before >=1 && after <1   → clear
            if (before < 1 && after >= 1) ge1 |= mask;
            else if (before >= 1 && after < 1) ge1 &= (ushort)~mask;

            // ge2 >= 2
            if (before < 2 && after >= 2) ge2 |= mask;
            else if (before >= 2 && after < 2) ge2 &= (ushort)~mask;

            // ge3 >= 3
            if (before < 3 && after >= 3) ge3 |= mask;
            else if (before >= 3 && after < 3) ge3 &= (ushort)~mask;

            // ge4 >= 4
            if (before < 4 && after >= 4) ge4 |= mask;
            else if (before >= 4 && after < 4) ge4 &= (ushort)~mask;
        }

        // 根据 cnts 批量重建结构位
        private void RebuildMasks()
        {
            ushort m1 = 0, m2 = 0, m3 = 0, m4 = 0;
            for (int i = 0; i < 9; i++)
            {
                byte c = cnts[i];
                ushort bit = (ushort)(1 << i);
                if (c >= 1) m1 |= bit;
                if (c >= 2) m2 |= bit;
                if (c >= 3) m3 |= bit;
                if (c >= 4) m4 |= bit;
            }

            ge1 = m1;
            ge2 = m2;
            ge3 = m3;
            ge4 = m4;
        }

        #endregion
    }

    /// <summary>
    /// 拆解期间的牌型
    /// </summary>
    internal class HandSplitterPattern
    {
        // 面子数
        public int faceCount = 0;
        // 面子列表
        public List<string> faceList = new List<string>();
        // 牌栈状态
        public LocalTileStack tileStack = new LocalTileStack();
    }

    /// <summary>
    /// Holds one result per suit, plus an array over the same four objects in wan, bing, tiao, zi
    /// order, so writes through the named fields show through the array.
    /// </summary>
    internal sealed class HandSplitResult
    {
        public HuaSeSplitResult HuaSeSplitResult_万 = new HuaSeSplitResult();
        public HuaSeSplitResult HuaSeSplitResult_饼 = new HuaSeSplitResult();
        public HuaSeSplitResult HuaSeSplitResult_条 = new HuaSeSplitResult();
        public HuaSeSplitResult HuaSeSplitResult_字牌 = new HuaSeSplitResult();

        public HuaSeSplitResult[] HuaSeSplitResult;

        // 各花色拆分进度标记：记录上次拆分时该花色的牌（SuitKey，==0 表示尚未拆分或该花色无牌）
        public long suitKey_Wan = 0;
        public long suitKey_Bing = 0;
        public long suitKey_Tiao = 0;
        public long suitKey_Zi = 0;

        public HandSplitResult()
        {
            HuaSeSplitResult = new HuaSeSplitResult[]
            {
                HuaSeSplitResult_万,
                HuaSeSplitResult_饼,
                HuaSeSplitResult_条,
                HuaSeSplitResult_字牌,
            };
        }

        /// <summary>
        /// The new instance's constructor creates its own four result objects and array, and the
        /// values are copied into them, so no result object is shared. The suit keys are copied as
        /// well, so the copy's keys still match the tiles its counts came from.
        /// </summary>
        public HandSplitResult Copy()
        {
            HandSplitResult h = new HandSplitResult()
            {
                suitKey_Wan = suitKey_Wan,
                suitKey_Bing = suitKey_Bing,
                suitKey_Tiao = suitKey_Tiao,
                suitKey_Zi = suitKey_Zi,
            };
            CopyTo(HuaSeSplitResult_万, h.HuaSeSplitResult_万);
            CopyTo(HuaSeSplitResult_饼, h.HuaSeSplitResult_饼);
            CopyTo(HuaSeSplitResult_条, h.HuaSeSplitResult_条);
            CopyTo(HuaSeSplitResult_字牌, h.HuaSeSplitResult_字牌);
            return h;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CopyTo(HuaSeSplitResult src, HuaSeSplitResult dst)
        {
            dst.isHasHead = src.isHasHead;
            // Tuples are value types, so these assignments copy the counts.
            dst.maxFaceDaziCntWithHead = src.maxFaceDaziCntWithHead;
            dst.maxFaceDaziCnt = src.maxFaceDaziCnt;
        }

        public override string ToString() => $"万:{HuaSeSplitResult_万}, 饼:{HuaSeSplitResult_饼}, 条:{HuaSeSplitResult_条}, 字牌:{HuaSeSplitResult_字牌}";
    }

    /// <summary>
    /// Every path in SimpleSplitProcessor leaves maxFaceDaziCntWithHead at (0, 0) when isHasHead is
    /// false.
    /// </summary>
    internal class HuaSeSplitResult
    {
        // 是否包含雀头
        public bool isHasHead;

        // 有雀头时：最大面子数、最大搭子数
        public (int maxFaceCnt, int maxDaziCnt) maxFaceDaziCntWithHead;

        // 无雀头时：最大面子数、最大搭子数
        public (int maxFaceCnt, int maxDaziCnt) maxFaceDaziCnt;

        /// <summary>
        /// Without a head, only the no-head counts are printed.
        /// </summary>
        public override string ToString() => isHasHead ? $"不带雀头时 {maxFaceDaziCnt.Item1}面子 {maxFaceDaziCnt.Item2}搭子，带雀头时 {maxFaceDaziCntWithHead.Item1}面子 {maxFaceDaziCntWithHead.Item2}搭子" : $"不带雀头时 {maxFaceDaziCnt.Item1}面子 {maxFaceDaziCnt.Item2}搭子，不能构成雀头";
    }
}
