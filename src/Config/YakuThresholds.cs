/*
 * Supplies per-yaku thresholds on a 0-100 scale. Get prefers a value stored by Set, then a
 * built-in default, then 80. GetForShanten raises that base by an amount that depends on shanten
 * and clamps the result. Overrides live in one static dictionary shared by every caller until
 * ResetOverrides clears it.
 */
using System.Collections.Generic;
using MahjongAI.StandardMahjong;
using MahjongAI.Tool;

namespace MahjongAI.Config
{
    /// <summary>
    /// 役种可审计门槛（百分制 0-100）。
    /// 缺省 = 80。
    /// </summary>
    internal static class YakuThresholds
    {
        // 当前生效的覆盖值（覆盖默认值，用于调参/实验）
        private static readonly Dictionary<YakuType, int> _overrides = new Dictionary<YakuType, int>();

        // 缺省值
        private static readonly Dictionary<YakuType, int> _defaults = new Dictionary<YakuType, int>
        {
            [YakuType.Riichi] = 100,
            [YakuType.Pinfu] = 75,
            [YakuType.Tanyao] = 70,
            [YakuType.Iipeikou] = 80,
            [YakuType.Yakuhai] = 70,
            [YakuType.SanshokuDoukou] = 80,
            [YakuType.Toitoi] = 80,
            [YakuType.Junchan] = 75,
            [YakuType.Honitsu] = 70,
        };

        /// <summary>
        /// 读取役种门槛：覆盖值优先，其次缺省值，否则 80。
        /// 向听修正见 <see cref="GetForShanten"/>。
        /// </summary>
        public static int Get(YakuType yaku)
        {
            // 1) 有覆盖则取覆盖值
            if (_overrides.TryGetValue(yaku, out var ov)) return ov;

            // 2) 有缺省值则取之
            if (_defaults.TryGetValue(yaku, out var def)) return def;

            // 3) 否则取 80
            return 80;
        }

        /// <summary>
        /// 返回给定向听数下的门槛。
        /// </summary>
        public static int GetForShanten(YakuType y, int shanten)
        {
            var baseVal = Get(y);
            // The increase grows as the hand nears completion: shanten 0 or below adds 14, 1 adds
            // 10, 2 adds 6, 3 adds 3, and 4 or more adds nothing. For example, Tanyao at shanten 1
            // gives 70 + 10 = 80.
            int shantenPenalty = shanten switch
            {
                1 => 10,
                2 => 6,
                3 => 3,
                <= 0 => 14,
                _ => 0
            };
            // Clamping caps a result such as Riichi at shanten 0 (100 + 14 = 114) at 100. It also
            // lifts a negative override from Set, such as -20 + 14 = -6, up to 0.
            return MathEx.Clamp(baseVal + shantenPenalty, 0, 100);  // <= 100
        }

        /// <summary>覆盖值（用于实验/调参）</summary>
        public static void Set(YakuType yaku, int threshold) => _overrides[yaku] = threshold;

        /// <summary>清空所有覆盖值，还原为默认值</summary>
        public static void ResetOverrides() => _overrides.Clear();
    }
}
