/*
 * Prunes ctx.yakuList of yaku that cannot stand together, using per-yaku metadata read from an
 * embedded table. Run copies the list into a set and applies four passes in a fixed order:
 * dominance through each yaku's Supersedes list, a form gate that keeps one hand shape (skipped
 * when ResolveInPlanningMode is set), attribute exclusions, and explicit exclusive pairs settled
 * by PickLoser. Each pass sees only what earlier ones kept, so reordering them changes the result.
 * Scores come from ctx.yakuMatchScores, with a missing score read as 0, and the survivors are
 * written back sorted by enum value.
 */
using System.Collections.Generic;
using System.Linq;
using MahjongAI.Config;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers
{
    /// <summary>
    /// 在看面/点数任务的输出前，按<see cref="YakuMeta"/>过滤<see cref="CalcContext.yakuList"/>
    /// 规划模式下跳过形态筛选。
    /// 优先级与排他规则。
    /// </summary>
    static class YakuConflictResolverProcessor
    {
        /// <summary>
        /// Loaded in the static initializer, so a load failure surfaces as a
        /// TypeInitializationException on first use; the indexer throws KeyNotFoundException for
        /// any yaku missing from the table.
        /// </summary>
        private static readonly IReadOnlyDictionary<YakuType, YakuMeta> Meta =
            YakuMetaTable.LoadFromEmbedded("03. 役种元数据表.tsv");

        /// <summary>
        /// Read from RuleSet.Current on every access, not cached.
        /// </summary>
        private static RuleSet Rules => RuleSet.Current;

        public static void Run(CalcContext ctx)
        {
            // The set also collapses duplicate entries of ctx.yakuList.
            var kept = new HashSet<YakuType>(ctx.yakuList);
            var scores = ctx.yakuMatchScores;

            ApplyDominance(kept);
            if (!Rules.ResolveInPlanningMode)
                ApplyFormGate(kept, scores);
            ApplyAttributeExclusions(kept);
            ApplyExplicitExclusives(kept, scores);

            ctx.yakuList = kept.OrderBy(y => (int)y).ToList();
        }

        /// <summary>
        /// Loops run over array snapshots so the set can change inside them, and a yaku removed
        /// earlier in the same loop still applies its own Supersedes. When YakumanStacksLowerYaku
        /// is true, yakuman never supersede anything.
        /// </summary>
        private static void ApplyDominance(HashSet<YakuType> kept)
        {
            if (!Rules.YakumanStacksLowerYaku)
            {
                // 高档役满压低档役满
                var highYakumans = kept.Where(y => Meta[y].YakumanTier > 0).ToArray();
                foreach (var h in highYakumans) RemoveSuperseded(kept, h);
            }

            // 每条 YakuMeta.Supersedes 声明的“吃掉”关系；役满的覆盖只由上面的档次规则处理
            foreach (var y in kept.Where(y => Meta[y].YakumanTier == 0).ToArray())
            {
                foreach (var victim in Meta[y].Supersedes)
                    kept.Remove(victim);
            }
        }

        private static void ApplyFormGate(
            HashSet<YakuType> kept, IReadOnlyDictionary<YakuType, int> scores)
        {
            YakuForm wantedForm = PickForm(kept, scores);
            foreach (var yaku in kept.ToArray())
            {
                YakuForm f = Meta[yaku].Form;
                // Yaku of form Any always survive; every other yaku must match the picked form.
                if (f != YakuForm.Any && f != wantedForm) kept.Remove(yaku);
            }
        }

        /// <summary>
        /// The flags are computed once before any removal, except the two suit flags, which are
        /// read from the current set so that of a single-suit and a three-suit yaku only the one
        /// checked first is removed.
        /// </summary>
        private static void ApplyAttributeExclusions(HashSet<YakuType> kept)
        {
            bool hasTriplet = kept.Any(y => Meta[y].NeedsTriplet);
            bool hasHonor = kept.Any(y => Meta[y].NeedsHonor);
            bool hasTerminal = kept.Any(y => Meta[y].NeedsTerminals);
            bool hasChiitoi = kept.Contains(YakuType.Chiitoitsu);
            bool hasKokushi = kept.Contains(YakuType.KokushiMusou)
                           || kept.Contains(YakuType.Kokushi13);

            foreach (var yaku in kept.ToArray())
            {
                YakuMeta m = Meta[yaku];

                // 平和 vs. 属性组
                if (yaku == YakuType.Pinfu && hasTriplet)
                {
                    kept.Remove(yaku);
                    continue;
                }

                // 断幺九 vs 属性组
                if (yaku == YakuType.Tanyao && (hasHonor || hasTerminal))
                {
                    kept.Remove(yaku);
                    continue;
                }

                // 清一色 vs 混色系
                if (m.SingleSuitOnly && kept.Any(y => Meta[y].NeedsThreeSuits))
                {
                    kept.Remove(yaku);
                    continue;
                }

                // 混色系 vs. 清一色
                if (m.NeedsThreeSuits && kept.Any(y => Meta[y].SingleSuitOnly))
                {
                    kept.Remove(yaku);
                    continue;
                }

                // 七对子 / 国士 vs 面子专属役
                if ((hasChiitoi || hasKokushi) && IsMentsuOnly(m))
                {
                    kept.Remove(yaku);
                    continue;
                }
            }
        }

        private static void ApplyExplicitExclusives(
            HashSet<YakuType> kept, IReadOnlyDictionary<YakuType, int> scores)
        {
            foreach (var yaku in kept.ToArray())
            {
                foreach (var peer in Meta[yaku].Exclusives)
                {
                    // Both yaku of a pair may be looked at twice, once from each side; a yaku that
                    // has already lost stops competing, and a peer already removed is skipped.
                    if (!kept.Contains(yaku)) break;
                    if (!kept.Contains(peer)) continue;
                    YakuType loser = PickLoser(yaku, peer, scores);
                    kept.Remove(loser);
                }
            }
        }

        private static void RemoveSuperseded(HashSet<YakuType> kept, YakuType winner)
        {
            foreach (var victim in Meta[winner].Supersedes)
                kept.Remove(victim);
        }

        /// <summary>
        /// Example: a Normal-form yaku with no suit, honour or terminal requirement counts here and
        /// is removed next to Chiitoitsu or either Kokushi type; a Normal-form yaku needing honours
        /// stays.
        /// </summary>
        private static bool IsMentsuOnly(YakuMeta m) =>
            m.Form == YakuForm.Normal
            && !m.NeedsThreeSuits
            && !m.SingleSuitOnly
            && !m.NeedsHonor
            && !m.NeedsTerminals;

        /// <summary>形态选择</summary>
        private static YakuForm PickForm(
            HashSet<YakuType> kept, IReadOnlyDictionary<YakuType, int> scores)
        {
            // Example: Normal-form yaku with a best score of 40 and Chiitoi-form yaku also at 40
            // give Normal, since only a strictly higher maximum replaces an earlier candidate;
            // with no yaku of any form all maxima are 0 and Normal wins.
            YakuForm[] candidates =
            {
                YakuForm.Normal, YakuForm.Chiitoi, YakuForm.Kokushi
            };

            var best = YakuForm.Normal;
            int bestMax = -1;
            foreach (var f in candidates)
            {
                int m = kept.Where(y => Meta[y].Form == f)
                            .Select(y => scores.TryGetValue(y, out int s) ? s : 0)
                            .DefaultIfEmpty(0).Max();
                if (m > bestMax) { bestMax = m; best = f; }
            }
            return best;
        }

        /// <summary>
        /// Returns the yaku to remove. Example: with equal tiers and scores 30 and 50 the 30 loses;
        /// with equal tiers and scores the larger enum value loses, so the smaller one is kept.
        /// </summary>
        private static YakuType PickLoser(YakuType a, YakuType b, IReadOnlyDictionary<YakuType, int> scores)
        {
            // 1. 胜者 = 档次更高者
            int ta = Meta[a].YakumanTier;
            int tb = Meta[b].YakumanTier;
            if (ta != tb) return ta > tb ? b : a;

            // 2. 胜者 = 更高分者
            int sa = scores.TryGetValue(a, out int sa2) ? sa2 : 0;
            int sb = scores.TryGetValue(b, out int sb2) ? sb2 : 0;
            // In this branch sa and sb differ, so >= acts as a strict comparison.
            if (sa != sb) return sa >= sb ? b : a;

            // 3. 最后输出枚举大者
            return a <= b ? b : a;
        }
    }
}
