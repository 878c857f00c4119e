/*
 * Scores the yakuhai prospect in a fixed order. A call whose first tile is in yakuPaiList, or
 * three or more of one such tile in hand, returns 100 at once. Otherwise, value tiles that can
 * still reach three copies from hand plus pool are graded by how many the hand already holds.
 */
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Processors.YakuAnalyzers._01_OneHan;

/// <summary>
/// 役牌（Yakuhai）获取打分一步式工具类
/// </summary>
internal static class YakuhaiYakuMatchProcessor
{
    public static void Run(CalcContext calcContext)
    {
        // ① 副露里已碰 / 杠我的役牌 → 非常强
        foreach (var fl in calcContext.fuLouList)
        {
            if (calcContext.yakuPaiList.Contains(fl.tiles[0].ToID()))
            {
                calcContext.yakuMatchScores[YakuType.Yakuhai] = 100;
                return;
            }
        }

        // ② 手牌里已经成刻
        foreach (var id in calcContext.yakuPaiList)
        {
            if (calcContext.handTileStackEx.GetTileCount(id) >= 3)
            {
                calcContext.yakuMatchScores[YakuType.Yakuhai] = 100;
                return;
            }
        }

        // ③ 综合计分（不强求一定是刻）
        int strong = 0, weak = 0;          // 强候补（≥2）/ 弱候补（1）
        foreach (var id in calcContext.yakuPaiList)
        {
            int holding = calcContext.handTileStackEx.GetTileCount(id);
            int maxPos = holding + calcContext.yuPaiMap[id];

            if (maxPos < 3) continue;          // 再多也凑不成 3 张，不算

            if (holding >= 2) strong++;          // 已有 ≥2 张
            else if (holding == 1) weak++;            // 只有 1 张，看似可刻
        }

        // For example, one held pair and two held singles give 70 + 3·2 = 76. Two singles alone
        // give 16, and two or more pairs give 85 whatever the singles.
        int score =
            strong >= 2 ? 85 :
            strong == 1 ? 70 + 3 * weak :      // 强候补 1 个
                          8 * weak;           // 只有弱候补
    
        calcContext.yakuMatchScores[YakuType.Yakuhai] = score;
    }
}
