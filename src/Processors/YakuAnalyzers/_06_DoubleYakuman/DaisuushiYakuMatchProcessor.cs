/*
 * Scores, from 0 to 100, progress toward triplets of all four wind tiles in FENG_PAI, and writes
 * the score under Daisuushi. Any meld that is a Chi or not a wind ends the run with 0, and so does
 * any wind that is not formed and cannot reach three with hand plus pool. Each formed wind adds
 * 25, and each unformed wind adds a smaller weight by its hand and pool mix. Four formed winds
 * give 100; otherwise the clamped sum is written.
 */
using System;
using System.Linq;
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using static MahjongAI.StandardMahjong.MahjongID_EX;
using static MahjongAI.StandardMahjong.MahjongID_Set;

namespace MahjongAI.Processors.YakuAnalyzers._06_DoubleYakuman
{
    /// <summary>
    /// [风暴过滤器系统 V2.0] 大四喜 (_06_DoubleYakuman)
    /// 副露必须是风牌的碰/杠；任一风牌已无法成刻则为 0；四组风牌刻子齐全直接满分
    /// </summary>
    internal static class DaisuushiYakuMatchProcessor
    {
        private const int TRIPLET_FORMED = 25; // 已成刻子基础分
        private const int T_2P1 = 16;          // 手牌2张牌河1张
        private const int T_1P2 = 8;           // 手牌1张牌河2张
        private const int T_0P3 = 4;           // 手牌0张牌河3张

        public static void Run(CalcContext ctx)
        {
            var fengPai = MahjongID_Set.FENG_PAI;

            // --- 1. 致命红警检测 (切断情况) ---
            // 副露必须是风牌的碰或杠
            foreach (var fuLou in ctx.fuLouList)
            {
                var type = fuLou.type;
                var id = fuLou.tiles[0].ToID();

                // Here even one non-wind meld ends the run.
                bool isValidExposed = type != FaceType.Chi && fengPai.Contains(id);
                if (!isValidExposed)
                {
                    ctx.yakuMatchScores[YakuType.Daisuushi] = 0;
                    return;
                }
            }

            int sumS = 0;
            int formedCount = 0;

            foreach (var id in fengPai)
            {
                int hCount = ctx.handTileStackEx.GetTileCount(id);
                int pCount = ctx.yuPaiMap[id];
                // A wind is formed by a non-Chi meld of it or by three or more copies in hand.
                bool isFormed = ctx.fuLouList.Any(f => f.type != FaceType.Chi && f.tiles[0].ToID() == id) || hCount >= 3;

                // 死牌检测：尚未成刻，且手牌加牌河剩余不到 3 张
                if (!isFormed && hCount < 3 && hCount + pCount < 3)
                {
                    ctx.yakuMatchScores[YakuType.Daisuushi] = 0;
                    return;
                }

                if (isFormed)
                {
                    formedCount++;
                    sumS += TRIPLET_FORMED;
                    continue;
                }

                // --- 精准的估值矩阵查表 ---
                if (hCount >= 2 && pCount >= 1) sumS += T_2P1;
                else if (hCount == 1 && pCount >= 2) sumS += T_1P2;
                else sumS += T_0P3;
            }

            // --- 绝对下限极值推送 ---
            if (formedCount == 4)
            {
                // 四组风牌刻子齐全，直接满分
                ctx.yakuMatchScores[YakuType.Daisuushi] = 100;
            }
            else
            {
                // 截断到 0~100
                if (sumS > 100) sumS = 100;
                if (sumS < 0) sumS = 0;
                ctx.yakuMatchScores[YakuType.Daisuushi] = sumS;
            }
        }
    }
}
