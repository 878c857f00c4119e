/*
 * Dispatches match scoring by yaku: a static table maps each YakuType to its scorer's Run method,
 * and Evaluate looks the yaku up and calls that method with the shared CalcContext. Scorers return
 * nothing, so all their results are written into the context.
 */
using System.Collections.Generic;
using MahjongAI.MahjongContext;
using MahjongAI.Processors.YakuAnalyzers._01_OneHan;
using MahjongAI.Processors.YakuAnalyzers._02_TwoHan;
using MahjongAI.Processors.YakuAnalyzers._03_ThreeHan;
using MahjongAI.Processors.YakuAnalyzers._04_SixHan;
using MahjongAI.Processors.YakuAnalyzers._05_Yakuman;
using MahjongAI.Processors.YakuAnalyzers._06_DoubleYakuman;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers
{
    /// <summary>
    /// The table is built in the static initializer, where a duplicated key throws
    /// ArgumentException; that surfaces as a TypeInitializationException on first use of the class.
    /// </summary>
    static class YakuScoreRegistry
    {
        // 所有计算役种的方法类型
        internal delegate void YakuScoreFn(CalcContext ctx);

        // 役种 -> 匹配分计算方法
        private static readonly Dictionary<YakuType, YakuScoreFn> Map = new Dictionary<YakuType, YakuScoreFn>
        {
            /* 一番 */ { YakuType.Riichi, RiichiYakuMatchProcessor.Run },
            /* 一番 */ { YakuType.Pinfu, PinfuYakuMatchProcessor.Run },
            /* 一番 */ { YakuType.Tanyao, TanyaoYakuMatchProcessor.Run },
            /* 一番 */ { YakuType.Iipeikou, IipeikouYakuMatchProcessor.Run },
            /* 一番 */ { YakuType.Yakuhai, YakuhaiYakuMatchProcessor.Run },

            /* 两番 */ { YakuType.SanshokuDoukou, SanshokuDoukouYakuMatchProcessor.Run },
            /* 两番 */ { YakuType.Toitoi, ToitoiYakuMatchProcessor.Run },
            /* 两番 */ { YakuType.SanAnkou, SanAnkouYakuMatchProcessor.Run },
            /* 两番 */ { YakuType.Shousangen, ShousangenYakuMatchProcessor.Run },
            /* 两番 */ { YakuType.Honroutou, HonroutouYakuMatchProcessor.Run },
            /* 两番 */ { YakuType.Chiitoitsu, ChiitoitsuYakuMatchProcessor.Run },
            /* 两番 */ { YakuType.Chanta, ChantaYakuMatchProcessor.Run },
            /* 两番 */ { YakuType.Ittsuu, IkkitsuukanYakuMatchProcessor.Run },
            /* 两番 */ { YakuType.SanshokuDoujun, SanshokuDoujunYakuMatchProcessor.Run },

            /* 三番 */ { YakuType.Ryanpeikou, RyanpeikouYakuMatchProcessor.Run },
            /* 三番 */ { YakuType.Junchan, JunchanYakuMatchProcessor.Run },
            /* 三番 */ { YakuType.Honitsu, HonitsuYakuMatchProcessor.Run },

            /* 六番 */ { YakuType.Chinitsu, ChinitsuYakuMatchProcessor.Run },

            /* 役满 */ { YakuType.Daisangen, DaisangenYakuMatchProcessor.Run },
            /* 役满 */ { YakuType.Shousuushi, ShousuushiYakuMatchProcessor.Run },
            /* 役满 */ { YakuType.Suuankou, SuuankouYakuMatchProcessor.Run },
            /* 役满 */ { YakuType.Tsuuiisou, TsuuiisouYakuMatchProcessor.Run },
            /* 役满 */ { YakuType.Ryuuiisou, RyuuiisouYakuMatchProcessor.Run },
            /* 役满 */ { YakuType.Chinroutou, ChinroutouYakuMatchProcessor.Run },
            /* 役满 */ { YakuType.KokushiMusou, KokushiMusouYakuMatchProcessor.Run },
            /* 役满 */ { YakuType.ChuurenPoutou, ChuurenPoutouYakuMatchProcessor.Run },

            /* 双倍役满 */ { YakuType.SuuankouTanki, SuuankouTankiYakuMatchProcessor.Run },
            /* 双倍役满 */ { YakuType.Kokushi13, Kokushi13WaitYakuMatchProcessor.Run },
            /* 双倍役满 */ { YakuType.JunseiChuurenPoutou, JunseiChuurenPoutouYakuMatchProcessor.Run },
            /* 双倍役满 */ { YakuType.Daisuushi, DaisuushiYakuMatchProcessor.Run },
        };

        /// <summary>
        /// Throws KeyNotFoundException for a yaku with no entry. YakuScoringProcessor calls this
        /// for each entry of ctx.yakuList, and YakuInitProcessor fills that list with every
        /// YakuType value, so scoring the unfiltered list needs an entry for each value. Example:
        /// Evaluate(YakuType.Pinfu, ctx) runs PinfuYakuMatchProcessor.Run(ctx).
        /// </summary>
        public static void Evaluate(YakuType yaku, CalcContext ctx) => Map[yaku](ctx);
    }
}
