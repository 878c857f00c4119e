/*
 * Scores from 0 to 100 how close the hand is to the same run in all three number suits, and stores
 * the result under SanshokuDoujun. Each start number from 1 to 7 is tried. A suit earns a fixed
 * score if a matching chi is already called; otherwise it earns points for each tile of the run,
 * by whether it is held or how many copies remain unseen. A run tile with no copies left zeroes
 * that whole start number. The best start number wins.
 */
using System.Collections.Generic;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers._02_TwoHan
{
    /// <summary>
    /// 三色同顺(Sanshoku Doujun)
    /// 
    /// 覆盖率百分比：
    /// - 满分 100，对起始数字 1-7 的每组顺子分别计算，取最高分
    /// - 每个花色分别计分，单花色分数不低于 0：
    ///   - 副露中已有该花色以此数字开头的吃牌：+34
    ///   - 否则所需的 3 张牌逐张计分：手牌中已有 +11 / 张
    ///   - 缺失时按剩余张数："0" 则该组不可能，直接 0 分；"1" 则 -6 分；"2" 则 +2 分；"3 或以上" 则 +4 分
    /// </summary>
    internal static class SanshokuDoujunYakuMatchProcessor
    {
        private const int SUIT_DONE_BY_CHI = +34; //此花色已出现目标吃顺
        private const int TILE_PRESENT = +11;
        private const int MISS_POOL_GE3 = +4;
        private const int MISS_POOL_EQ2 = +2;
        private const int MISS_POOL_EQ1 = -6;
        /// <summary>
        /// The sentinel sits far below any reachable score. A suit that hits it makes the whole
        /// start number return 0.
        /// </summary>
        private const int IMPOSSIBLE = -9999;

        public static void Run(CalcContext ctx)
        {
            int best = 0;

            for (int n = 1; n <= 7; n++)
            {
                int segScore = CalcSegmentScore(ctx, n);
                if (segScore > best) best = segScore;
                // Once a start number reaches 100, no later start can beat it.
                if (best == 100) break;
            }

            ctx.yakuMatchScores[YakuType.SanshokuDoujun] = best;
        }

        private static int CalcSegmentScore(CalcContext ctx, int n)
        {
            int score = 0;

            for (int suit = 0; suit < 3; suit++)
            {
                int s = ScoreOneSuit(ctx, suit, n);
                // Worked example: two called chis plus a third suit with two held tiles and one
                // missing tile with 2 unseen gives 34 + 34 + 11 + 11 + 2 = 92.
                if (s <= IMPOSSIBLE) return 0;
                score += s;
            }

            // Penalties can push the sum below 0, and called chis can push it above 100, so it is
            // clamped to 0–100.
            if (score < 0) score = 0;
            if (score > 100) score = 100;

            return score;
        }

        private static int ScoreOneSuit(CalcContext ctx, int suit, int n)
        {
            bool doneByChi = FuLouHasChiSegment(ctx.fuLouList, suit, n);
            if (doneByChi) return SUIT_DONE_BY_CHI;

            MahjongID id0 = GetId(suit, n);
            MahjongID id1 = GetId(suit, n + 1);
            MahjongID id2 = GetId(suit, n + 2);

            int score = 0;
            int need;

            // Each tile's own score is checked, so a held tile before it cannot lift the sentinel;
            // the check stops at the first tile with none left.
            score += need = ScoreNeedTile(ctx, id0);
            if (need <= IMPOSSIBLE) return IMPOSSIBLE;

            score += need = ScoreNeedTile(ctx, id1);
            if (need <= IMPOSSIBLE) return IMPOSSIBLE;

            score += need = ScoreNeedTile(ctx, id2);
            if (need <= IMPOSSIBLE) return IMPOSSIBLE;

            if (score < 0) score = 0;
            if (score > SUIT_DONE_BY_CHI) score = 36;

            return score;
        }

        private static int ScoreNeedTile(CalcContext ctx, MahjongID id)
        {
            int held = ctx.handTileStackEx.GetTileCount(id);
            if (held > 0) return TILE_PRESENT;

            // Held tiles are checked first, so the unseen count only matters for absent tiles.
            // Zero or negative counts return the sentinel.
            int pool = ctx.yuPaiMap[id];
            if (pool >= 3) return MISS_POOL_GE3;

            switch (pool)
            {
                case 1: return MISS_POOL_EQ1;
                case 2: return MISS_POOL_EQ2;
                default: return IMPOSSIBLE;
            }
        }

        private static bool FuLouHasChiSegment(List<Face> fuLouList, int suit, int n)
        {
            MahjongID start = GetId(suit, n);

            // A chi matches when its first tile is exactly the lowest tile of the run in this
            // suit.
            foreach (Face f in fuLouList)
            {
                if (f.type != FaceType.Chi) continue;

                MahjongID id = MahjongID_EX.ToID(f.tiles[0]);
                if (id == start) return true;
            }

            return false;
        }

        /// <summary>
        /// Suit indexes 0, 1 and 2 map to WAN, BING and TIAO, counting up from each suit's 1 tile.
        /// </summary>
        private static MahjongID GetId(int suit, int num)
        {
            switch (suit)
            {
                case 0: return MahjongID.WAN_1 + (num - 1);
                case 1: return MahjongID.BING_1 + (num - 1);
                case 2: return MahjongID.TIAO_1 + (num - 1);
                default: return MahjongID.NONE;
            }
        }
    }
}
