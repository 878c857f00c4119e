/*
 * Rates Honitsu, and Chinitsu through Score with allowHonor false, by trying each number suit as
 * the target. A suit is dropped if any melded tile falls outside it. Otherwise the score is 100
 * minus 10 for each hand tile outside the suit, and the best suit wins.
 */
using System;
using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers._03_ThreeHan
{
    /// <summary>
    /// 混一色（Honitsu）匹配度处理器
    ///
    /// 只用一种数牌加字牌，逐花色（万/饼/条）计分取最高：
    /// - 副露中有别的花色的牌 → 该花色不成立
    /// - 手牌中每一张别的花色的牌 -10，全部是本花色加字牌即满分
    /// 清一色（Chinitsu）按同一规则计分，只是字牌也算别的花色。
    /// </summary>
    internal static class HonitsuYakuMatchProcessor
    {
        private const int OFFSUIT_TILE_PEN = 10;    // 每一张别的花色的牌

        private static readonly TileSuit[] NUMBER_SUITS = { TileSuit.WAN, TileSuit.BING, TileSuit.TIAO };

        public static void Run(CalcContext ctx)
        {
            ctx.yakuMatchScores[YakuType.Honitsu] = Score(ctx, true);
        }

        /// <summary>
        /// allowHonor = false 时字牌也算别的花色（清一色）
        /// </summary>
        internal static int Score(CalcContext ctx, bool allowHonor)
        {
            var meldIDs = ctx.fuLouList.SelectMany(f => f.tiles).Select(no => no.ToID()).ToList();
            var handIDs = ctx.handTileStackEx.ConvertToIDList();

            int best = 0;
            foreach (var suit in NUMBER_SUITS)
            {
                bool Fits(MahjongID id) => id.GetSuit() == suit || (allowHonor && id.IsHonor());

                // 副露有别的花色 → 该花色不成立
                if (!meldIDs.All(Fits)) continue;

                int off = handIDs.Count(id => !Fits(id));
                // Example: two off-suit tiles give 100 - 20 = 80. Ten or more would reach 0 or
                // below, and because best starts at 0 the result never goes negative.
                best = Math.Max(best, 100 - OFFSUIT_TILE_PEN * off);
            }
            return best;
        }
    }
}
