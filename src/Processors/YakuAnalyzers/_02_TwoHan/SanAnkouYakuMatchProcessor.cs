/*
 * Scores from 0 to 100 how close the hand is to three concealed triplets, and stores the result
 * under SanAnkou. Two or more open melds end the check at 0. Otherwise each decomposition in
 * splitResultEx is scored on its own. Concealed triplets and closed kans earn points, and runs and
 * open melds cost points. Pairs and isolated tiles that could still reach three copies add small
 * bonuses, and the highest clamped score wins. A decomposition that already holds three concealed
 * triplets sets 100 and ends the search.
 */
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using System.Linq;
using System.Collections.Generic;

namespace MahjongAI.Processors.YakuAnalyzers._02_TwoHan
{
    /// <summary>
    /// 三暗刻 (Sanankou)
    /// 
    /// 覆盖率百分比:
    /// - 满分 100
    /// - 明副露(吃、碰、明杠、加杠)有两个或以上：必然不可能，直接 0 分
    ///
    /// 分解方案评分(按方案独立计算，取最高分)：
    /// - 暗刻(含副露中的暗杠): +34/个；合计已达 3 个则直接满分
    /// - 顺子: -5/个
    /// - 明吃: -6/个
    /// - 碰、明杠或加杠: -8/个
    /// - 雀头以及对子搭子，若该牌还可能凑齐 3 张: +10/个，最多计 2 个
    /// - 剩余孤立牌(按牌种去重)，若该牌还可能凑齐 3 张: +1/种
    /// 
    /// 每个方案的分数限制在 0 到 100 之间
    /// </summary>
    internal static class SanAnkouYakuMatchProcessor
    {
        public static void Run(CalcContext calcContext)
        {
            // 1. 检查明副露是否大于等于2，这种情况下三暗刻绝对无可能达成
            int openMeldCount = calcContext.fuLouList?.Count(f => f.type == FaceType.Chi || f.type == FaceType.Pong || f.type == FaceType.MingGang || f.type == FaceType.JiaGang) ?? 0;

            if (openMeldCount >= 2)
            {
                calcContext.yakuMatchScores[YakuType.SanAnkou] = 0;
                return;
            }

            // 2. 统计副露中已经明确的暗杠数量
            int fuLouAnGangCount = calcContext.fuLouList?.Count(f => f.type == FaceType.AnGang) ?? 0;

            int bestScoreInMatchedHands = 0;

            // 3. 遍历拆解方案
            foreach (var pattern in calcContext.splitResultEx)
            {
                int currentScore = 0;

                // === 牌面组合得分 ===
                // 已有的暗刻：包括拆解里的 + 副露里的暗杠
                int KeziCount = pattern.faceList.Count(f => f.IsKeZi()) + fuLouAnGangCount;

                // 检查已经有3个以上暗刻
                if (KeziCount >= 3)
                {
                    bestScoreInMatchedHands = 100;
                    break; // 已经有3个以上暗刻，直接满分退出
                }

                // Worked example: two triplets, one run and a head with at least three obtainable
                // copies give 68 - 5 + 10 = 73.
                currentScore += 34 * KeziCount;

                // 顺子惩罚 -5
                int ShunziCount = pattern.faceList.Count(f => f.IsShunZi());
                currentScore += -5 * ShunziCount;

                // === 副露惩罚 ===
                if (calcContext.fuLouList != null && calcContext.fuLouList.Count > 0)
                {
                    // Step 1 leaves at most one open meld. So at most one of these two penalties,
                    // -6 or -8, applies.
                    int ChiCount = calcContext.fuLouList.Count(f => f.type == FaceType.Chi);
                    // 碰或明杠或加杠
                    int DaMingfuLouCount = calcContext.fuLouList.Count(f => f.type == FaceType.Pong || f.type == FaceType.MingGang || f.type == FaceType.JiaGang);

                    currentScore += (-6 * ChiCount) + (-8 * DaMingfuLouCount);
                }

                // === 雀头与搭子加分 ===
                int pairBonusCount = 0;
                // 雀头若还可能凑齐 3 张则计数
                if (pattern.IsHasHead())
                {
                    MahjongID headTile = pattern.head.GetFirstTile();
                    int headNeedCount = MaxPossibleCount(calcContext, headTile);
                    // Held copies plus unseen copies must reach 3 for the pair to still grow into
                    // a triplet.
                    if (headNeedCount >= 3)
                    {
                        pairBonusCount += 1; // 存在一个可以凑成暗刻的雀头
                    }
                }

                // 搭子组：仅计对子搭子
                foreach (var dazi in pattern.daziList)
                {
                    // Only pair partial sets can grow into a triplet here.
                    if (dazi.GetDaziType() == TileStackEx.StackDaziType.对子)
                    {
                        MahjongID tile = dazi.GetFirstTile();
                        int needCount = MaxPossibleCount(calcContext, tile);
                        if (needCount >= 3)
                        {
                            pairBonusCount += 1; // 存在一个可以凑成暗刻的搭子
                        }
                    }
                }

                // 封顶
                if (pairBonusCount > 2) pairBonusCount = 2;
                currentScore += 10 * pairBonusCount;

                // === 孤立牌组特殊处理 ===
                List<MahjongID> remainTiles = pattern.remainTileStack.ConvertToIDList();
                // Distinct makes repeated copies of the same isolated tile add only one point.
                foreach (var tile in remainTiles.Distinct())
                {
                    int needCount = MaxPossibleCount(calcContext, tile);
                    if (needCount >= 3)
                    {
                        currentScore += +1;
                    }
                }

                // 结算
                if (currentScore < 0) currentScore = 0;
                if (currentScore > 100) currentScore = 100;

                if (currentScore > bestScoreInMatchedHands)
                {
                    bestScoreInMatchedHands = currentScore;
                }
            }

            calcContext.yakuMatchScores[YakuType.SanAnkou] = bestScoreInMatchedHands;
        }

        /// <summary>
        /// 手牌中该牌的张数加上剩余可得张数
        /// </summary>
        private static int MaxPossibleCount(CalcContext ctx, MahjongID id)
        {
            int held = ctx.handTileStackEx?.GetTileCount(id) ?? 0;
            int pool = (ctx.yuPaiMap != null && ctx.yuPaiMap.TryGetValue(id, out int v)) ? v : 0;
            return held + pool;
        }
    }
}
