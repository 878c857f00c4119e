using System.Collections.Generic;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Config
{
    // 未知役种 → 返回 0。
    internal static class YakuFanShuRegistry
    {
        /// <summary>
        /// Unknown patterns score 0, so a caller adding fan values can't tell a missing entry from
        /// a pattern worth nothing.
        /// </summary>
        public static int GetFanShu(YakuType yaku)
            => _yakuFanShuMap.TryGetValue(yaku, out var fan) ? fan : 0;

        /// <summary>
        /// Values are the han this engine counts, not always the section heading above them:
        /// Shousangen is 4 under the 2-han heading and Chinitsu is 6 under the 3-han heading.
        /// Yakuman count as 13 and double yakuman as 26, so a four-concealed-triplets single wait
        /// sums to 26 without a separate multiplier.
        /// </summary>
        private static readonly Dictionary<YakuType, int> _yakuFanShuMap = new Dictionary<YakuType, int>
        {
            // ── 通常役（1 番）──
            [YakuType.Riichi] = 1,        // 立直：门清限定
            [YakuType.Pinfu] = 1,         // 平和
            [YakuType.Tanyao] = 1,        // 断幺九
            [YakuType.Iipeikou] = 1,      // 一杯口
            [YakuType.Yakuhai] = 1,       // 役牌

            // ── 2 番役 ──
            [YakuType.SanshokuDoukou] = 2, // 三色同刻
            [YakuType.Toitoi] = 2,         // 对对和
            [YakuType.SanAnkou] = 2,       // 三暗刻
            [YakuType.Shousangen] = 4,     // 小三元
            [YakuType.Honroutou] = 2,      // 混老头
            [YakuType.Chiitoitsu] = 2,     // 七对子
            [YakuType.Chanta] = 2,         // 混全带幺
            [YakuType.Ittsuu] = 2,         // 一气通贯
            [YakuType.SanshokuDoujun] = 2, // 三色同顺

            // ── 3 番役 ──
            [YakuType.Ryanpeikou] = 3,     // 二杯口
            [YakuType.Junchan] = 3,        // 纯全带幺
            [YakuType.Honitsu] = 3,        // 混一色
            [YakuType.Chinitsu] = 6,       // 清一色

            // ── 役满（13 番）──
            [YakuType.Daisangen] = 13,     // 大三元
            [YakuType.Shousuushi] = 13,    // 小四喜
            [YakuType.Suuankou] = 13,      // 四暗刻
            [YakuType.Tsuuiisou] = 13,     // 字一色
            [YakuType.Ryuuiisou] = 13,     // 绿一色
            [YakuType.Chinroutou] = 13,    // 清老头
            [YakuType.KokushiMusou] = 13,  // 国士无双
            [YakuType.ChuurenPoutou] = 13, // 九莲宝灯

            // ── 双倍役满（26 番）──
            [YakuType.SuuankouTanki] = 26, // 四暗刻单骑
            [YakuType.Kokushi13] = 26,     // 国士十三面
            [YakuType.JunseiChuurenPoutou] = 26, // 纯正九莲宝灯
            [YakuType.Daisuushi] = 26,     // 大四喜
        };
    }
}
