/*
 * Maps each explicit TileStrategy to the YakuType sub-targets it aims for. Get looks a strategy up
 * in this fixed map and hands back an empty list when the strategy has no entry.
 */
using System;
using System.Collections.Generic;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Config
{
    /// <summary>
    /// 每个显式 TileStrategy 模式的目标子约束列表（YakuType）。
    /// 未列出的模式 → 返回空列表。
    /// </summary>
    internal static class StrategySubYakuRegistry
    {
        /// <summary>
        /// A miss yields Array.Empty rather than null, so callers can loop over the result without
        /// a check. Any strategy other than Riichi or YakuHai gets a list with count 0.
        /// </summary>
        public static IReadOnlyList<YakuType> Get(TileStrategy strategy)
            => _map.TryGetValue(strategy, out var list) ? list : Array.Empty<YakuType>();

        /// <summary>
        /// Only two strategies are listed. Riichi has 29 yaku, not including Riichi itself, and
        /// YakuHai has 8.
        /// </summary>
        private static readonly IReadOnlyDictionary<TileStrategy, IReadOnlyList<YakuType>> _map
            = new Dictionary<TileStrategy, IReadOnlyList<YakuType>>
        {
            [TileStrategy.Riichi] = new YakuType[]
            {
                YakuType.Pinfu, YakuType.Tanyao, YakuType.Iipeikou, YakuType.Yakuhai,
                YakuType.SanshokuDoukou, YakuType.Toitoi, YakuType.SanAnkou, YakuType.Shousangen,
                YakuType.Honroutou, YakuType.Chiitoitsu, YakuType.Chanta, YakuType.Ittsuu,
                YakuType.SanshokuDoujun, YakuType.Ryanpeikou, YakuType.Junchan, YakuType.Honitsu,
                YakuType.Chinitsu, YakuType.Daisangen, YakuType.Shousuushi, YakuType.Suuankou,
                YakuType.Tsuuiisou, YakuType.Ryuuiisou, YakuType.Chinroutou, YakuType.KokushiMusou,
                YakuType.ChuurenPoutou, YakuType.SuuankouTanki, YakuType.Kokushi13,
                YakuType.JunseiChuurenPoutou, YakuType.Daisuushi,
            },
            [TileStrategy.YakuHai] = new YakuType[]
            {
                YakuType.Shousangen, YakuType.Toitoi, YakuType.Honroutou, YakuType.Chanta,
                YakuType.Honitsu, YakuType.Daisangen, YakuType.Shousuushi, YakuType.Tsuuiisou,
            },
        };
    }
}
