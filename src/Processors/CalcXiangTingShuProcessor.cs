/*
 * Computes the hand's shanten count as the smallest of three values: the standard
 * four-sets-and-pair shape, seven pairs and thirteen orphans. It also records every path that ties
 * at that minimum, and a primary path that prefers Normal, then Chiitoi, then Kokushi. The
 * standard value comes from per-suit counts already worked out in splitResult, while the other two
 * scan handIDs directly.
 */
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using System.Collections.Generic;
using System.Linq;

namespace MahjongAI.Processors
{
    internal static class CalcXiangTingShuProcessor
    {
        /// <summary>
        /// Gives each tile in YAOJIU_ZI_PAI its position in that set, and the kokushi scan uses
        /// that position as a bit index in an int mask.
        /// </summary>
        private static readonly Dictionary<MahjongID, int> YAO_IDX =
    MahjongID_Set.YAOJIU_ZI_PAI
        .Select((id, i) => new KeyValuePair<MahjongID, int>(id, i))
        .ToDictionary(k => k.Key, k => k.Value);
        public static void Run(CalcContext ctx)
        {
            int normal = Quick_普通(ctx.splitResult, ctx.fuLouCount);
            int chiitoi = Quick_七对(ctx.handIDs, ctx.fuLouCount);
            // A seven-pairs value above 1, or a thirteen-orphans value above 2, becomes 99 so that
            // path only counts when it is close to ready.
            if (chiitoi > 1) chiitoi = 99;
            int kokushi = Quick_国士(ctx.handIDs, ctx.fuLouCount);
            if (kokushi > 2) kokushi = 99;

            int min = Min(normal, Min(chiitoi, kokushi));
            ctx.xiangTingShu = min;
            ctx.shantenPath = ShantenPath.None;
            // More than one flag is set on a tie. For example, normal 1 and chiitoi 1 gives
            // Normal|Chiitoi.
            if (normal == min) ctx.shantenPath |= ShantenPath.Normal;
            if (chiitoi == min) ctx.shantenPath |= ShantenPath.Chiitoi;
            if (kokushi == min) ctx.shantenPath |= ShantenPath.Kokushi;
            // 选主路线
            ctx.primaryPath = ((ctx.shantenPath & ShantenPath.Normal) != 0) ? ShantenPath.Normal :
                              ((ctx.shantenPath & ShantenPath.Chiitoi) != 0) ? ShantenPath.Chiitoi :
                              ((ctx.shantenPath & ShantenPath.Kokushi) != 0) ? ShantenPath.Kokushi :
                              ShantenPath.None;
        }
        /// <summary>
        /// Adds the melds and partial sets from fuLou and each suit, limits them to 4 sets in
        /// total, and takes 8 - 2*melds - partials. It then tries each suit that can supply the
        /// pair, using 7 - 2*melds - partials. For example, 1 meld plus suits giving 2 melds and 2
        /// partials makes 3 melds with the partials cut to 1, so 8 - 6 - 1 = 1.
        /// </summary>
        private static int Quick_普通(HandSplitResult r, int fuLou)          // 使用预计算
        {
            int meld = fuLou, rem = 0;
            foreach (var res in r.HuaSeSplitResult)
            {
                meld += res.maxFaceDaziCnt.Item1;
                rem += res.maxFaceDaziCnt.Item2;
            }

            if (meld > 4) meld = 4;
            if (rem > 4 - meld) rem = 4 - meld;

            int sNoHead = 8 - 2 * meld - rem;

            int sHead = int.MaxValue;
            for (int idx = 0; idx < r.HuaSeSplitResult.Length; ++idx)
            {
                var head = r.HuaSeSplitResult[idx];
                if (!head.isHasHead) continue;

                int m2 = fuLou + head.maxFaceDaziCntWithHead.Item1;
                int r2 = head.maxFaceDaziCntWithHead.Item2;

                foreach (var other in r.HuaSeSplitResult)
                {
                    // Skips the suit chosen for the pair by identity, so its counts without the
                    // pair are not added on top of its counts with the pair.
                    if (object.ReferenceEquals(other, head)) continue;
                    m2 += other.maxFaceDaziCnt.Item1;
                    r2 += other.maxFaceDaziCnt.Item2;
                }

                if (m2 > 4) m2 = 4;
                if (r2 > 4 - m2) r2 = 4 - m2;

                int s = 7 - 2 * m2 - r2;
                if (s < sHead) sHead = s;
            }

            return (sHead == int.MaxValue) ? sNoHead : Min(sNoHead, sHead);
        }

        /// <summary>
        /// Uses 64-bit masks indexed by tile ID, so every ID must be below 64. The first copy of a
        /// tile adds a single, and the second copy turns that single into a pair. For example, 5
        /// pairs and 3 singles give 6 - 5 = 1.
        /// </summary>
        private static int Quick_七对(List<MahjongID> handTiles, int fuLou)
        {
            if (fuLou > 0) return 99;            // 吃碰杠直接无七对

            ulong seenOnce = 0, havePair = 0;
            int pairNum = 0, singleNum = 0;

            for (int i = 0; i < handTiles.Count; ++i)
            {
                int tileIdx = (int)handTiles[i];
                ulong bit = 1UL << tileIdx;
                // A third or fourth copy is ignored, so four of a kind counts as only one pair.
                if ((havePair & bit) != 0) continue;        // 已第三张
                if ((seenOnce & bit) == 0)                 // 第一次见
                {
                    seenOnce |= bit; ++singleNum;
                }
                else                                       // 第二张
                {
                    havePair |= bit; ++pairNum; --singleNum;
                }
            }
            // With seven pairs the result is 6 - 7 = -1.
            if (pairNum > 7) pairNum = 7;
            int shanten = 6 - pairNum;
            // Six pairs and no loose single gives 1, and five pairs with one single gives 2 and
            // with none 3, because a pair cannot be completed without a different single.
            if (shanten == 0 && singleNum == 0) return 1;
            if (shanten == 1 && singleNum < 2) return 3 - singleNum;
            return shanten;
        }
        /// <summary>
        /// Counts the distinct terminal and honor kinds in the hand, and takes one more off if any
        /// kind repeats. For example, 10 distinct kinds with one repeat give 13 - 10 - 1 = 2.
        /// </summary>
        private static int Quick_国士(List<MahjongID> handTiles, int fuLou)
        {
            if (fuLou > 0) return 99;

            int seenMask = 0, usedCnt = 0;
            bool havePair = false;

            foreach (var id in handTiles)
            {
                if (!YAO_IDX.TryGetValue(id, out int idx)) continue;
                int bit = 1 << idx;
                int before = seenMask;
                seenMask |= bit;
                // If the mask does not change, the kind was already seen, which means this tile
                // repeats it.
                if (seenMask == before) havePair = true;
                else ++usedCnt;
            }
            return 13 - usedCnt - (havePair ? 1 : 0);
        }

        internal static int Min(int x, int y) => x < y ? x : y;
    }
}
