/*
 * Picks the yaku the hand should aim for and stores it in ctx.mainYaku, which the discard selector
 * reads. Fixed strategies map directly to one yaku. Otherwise every scored yaku except Riichi must
 * reach a shanten-dependent threshold, and the largest product of normalized excess score, han
 * weight and shanten penalty wins. When no yaku gives a positive product, mainYaku becomes null.
 */
using MahjongAI.Config;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using MahjongAI.Tool;
using System.Collections.Generic;

namespace MahjongAI.Processors
{
    /// <summary>
    /// 战术牌分析器
    /// </summary>
    internal static class MainYakuSelectorProcessor
    {
        /// <summary>
        /// 确定目标役
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static void Run(CalcContext ctx)
        {
            switch (ctx.tileStrategy)
            {
                case TileStrategy.Riichi:
                    ctx.mainYaku = YakuType.Riichi;
                    return;
                case TileStrategy.Honitsu:
                    ctx.mainYaku = YakuType.Honitsu;
                    return;
                case TileStrategy.YakuHai:
                    ctx.mainYaku = YakuType.Yakuhai;
                    return;
                case TileStrategy.ShokuTanyao:
                    ctx.mainYaku = YakuType.Tanyao;
                    return;
                case TileStrategy.Chiitoi:
                    ctx.mainYaku = YakuType.Chiitoitsu;
                    return;
            }

            var remainYakuTypes = new List<YakuType>(ctx.yakuMatchScores.Keys);
            remainYakuTypes.Remove(YakuType.Riichi); // 其他场合不考虑立直
            
            // Shanten 0 or 1 keeps full weight, 2 gives 0.9, and 3 or more gives 0.8; the clamp
            // only bounds the input.
            int x = MathEx.Clamp(ctx.xiangTingShu, 0, 6);
            double xiangPenalty = x >= 3 ? 0.8 : (x == 2 ? 0.9 : 1.0); // 越差惩罚越重，其他=1

            YakuType? best = null;
            double bestScore = 0.0;
            foreach (var y in remainYakuTypes)
            {
                int score = ctx.yakuMatchScores[y];
                int gate = YakuThresholds.GetForShanten(y, ctx.xiangTingShu);
                if (score < gate) continue; // 过阈值门槛

                // Gate 60 and score 80 give (80 − 60) / 40 = 0.5; a score equal to the gate gives
                // 0.
                double s = (score - gate) / (double)(100 - gate); // 超门量归一化（0~1）

                // 推定役满牌类使用固定番数
                int han = GetHanEquivalent(y, ctx.isMenQianQing);

                // Closed-only yaku return 0 on an open hand, as do types missing from the table,
                // so they are skipped.
                if (han <= 0) continue;

                // 基础价值权重：1番≈0.4 … 3番≈0.7 … 5番≈1.0（非线性但有界）
                double wHan = MathEx.Clamp(0.3 + 0.15 * han, 0.4, 1.0);

                // 综合得分
                double final = s * wHan * xiangPenalty;

                // wHan comes to 0.45 for 1 han, 0.6 for 2, 0.75 for 3, 0.9 for 4 and 1.0 from 5
                // up. With bestScore starting at 0 and a strict comparison, a zero product never
                // wins and ties keep the earlier key.
                if (final > bestScore)
                {
                    bestScore = final;
                    best = y;
                }
            }

            // Null sends the discard selector to its efficiency-and-dora fallback.
            ctx.mainYaku = best;
        }

        /// <summary>
        /// Approximate han per yaku: yakuman count 13 and double yakuman 26. Closed-only yaku drop
        /// to 0 when open, and Chanta, Ittsuu, SanshokuDoujun, Junchan, Honitsu and Chinitsu lose
        /// one han when open. Since wHan caps at 1.0, every value from 5 up weighs the same.
        /// </summary>
        static int GetHanEquivalent(YakuType y, bool menzen) => y switch
        {
            // 常见役满
            YakuType.Daisangen or YakuType.KokushiMusou or YakuType.Suuankou
                or YakuType.Tsuuiisou or YakuType.Shousuushi
                or YakuType.Ryuuiisou or YakuType.Chinroutou or YakuType.ChuurenPoutou
                => 13, // 役满

            YakuType.Daisuushi or YakuType.JunseiChuurenPoutou or YakuType.SuuankouTanki or YakuType.Kokushi13 => 26,
            
            // 普通役的近似番数
            YakuType.Riichi => 1, // 立直（不含一发）
            YakuType.Pinfu => menzen ? 1 : 0, // 门清
            YakuType.Tanyao => 1,
            YakuType.Iipeikou => menzen ? 1 : 0, // 门清
            YakuType.Yakuhai => 1, // 含场风/自风/白/发/中
            
            YakuType.SanshokuDoukou or YakuType.Toitoi or YakuType.SanAnkou 
                or YakuType.Shousangen or YakuType.Honroutou => 2, // 大致 2 番
            
            YakuType.Chiitoitsu => menzen ? 2 : 0, // 门清
            YakuType.Chanta => menzen ? 2 : 1, // 副露为 1
            YakuType.Ittsuu => menzen ? 2 : 1, // 副露为 1
            YakuType.SanshokuDoujun => menzen ? 2 : 1, // 副露为 1
            
            YakuType.Ryanpeikou => menzen ? 3 : 0, // 两杯口（门清专属）
            YakuType.Junchan => menzen ? 3 : 2, // 纯全带么九
            YakuType.Honitsu => menzen ? 3 : 2, // 混一色
            YakuType.Chinitsu => menzen ? 6 : 5, // 清一色
            _ => 0
        };
    }
}
