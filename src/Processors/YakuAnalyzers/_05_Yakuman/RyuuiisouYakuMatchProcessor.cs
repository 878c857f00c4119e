/*
 * Scores how close the hand is to an all-green hand, from 0 to 100, and writes the result to
 * ctx.yakuMatchScores. Called melds are checked first. A chi not starting on 2-bamboo, or any
 * other meld whose first tile is outside GREEN_SET, stops the run with 0; every accepted meld adds
 * a fixed bonus. Each split in ctx.splitResultEx is then scored from that bonus by its faces,
 * head, partial sets and leftover tiles, using ctx.yuPaiMap for tiles still unseen. The highest
 * clamped split score is stored.
 */
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using MahjongAI.Tool;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MahjongAI.Processors.YakuAnalyzers._05_Yakuman
{
    /// <summary>
    /// 绿一色（Ryuuiisou）匹配度处理器。
    ///
    /// 绿色牌定义：发财、2条、3条、4条、6条、8条
    /// 鸣牌：吃只能是 2条3条4条；碰/杠必须是绿色牌，否则直接 0 分。
    /// 手牌顺子：仅 2条3条4条
    ///
    /// 评分标准（上限 100）：
    /// ├── 鸣牌面子：+24/个
    /// ├── 手牌绿色刻子：+24/个
    /// ├── 手牌绿色顺子（234条）：+24/个
    /// ├── 绿色将牌：+12，非绿色将牌：-4
    /// ├── 23/34条两面（余牌中有所需牌）：+12
    /// ├── 24条嵌张（余牌中有3条）：+10
    /// ├── 条子对子搭子：绿色 +10，非绿色 -4
    /// ├── 其他搭子：-4/组
    /// ├── 绿色单牌：+6/种
    /// ├── 非绿色单牌：-2/种
    /// </summary>
    internal static class RyuuiisouYakuMatchProcessor
    {
        // 绿色顺子 234条
        const int HAND_GREEN_SHUN = 24;
        /// <summary>
        /// Only the first tile is checked, so any sequence starting on 2-bamboo counts as the green
        /// 2-3-4.
        /// </summary>
        static bool IsGreenShun234(TileStackEx shunFace)
        {
            MahjongID startTile = shunFace.GetFirstTile();
            return startTile == MahjongID.TIAO_2;
        }

        // 鸣牌绿色面子
        const int FULOU_GREEN_MELD = 24;

        // 手牌绿色刻子
        const int HAND_GREEN_TRIPLET = 24;

        // 绿色牌集合
        static readonly HashSet<MahjongID> GREEN_SET = new HashSet<MahjongID>
        {
            MahjongID.SANYUAN_FA,   // 发财
            MahjongID.TIAO_2,       // 2条
            MahjongID.TIAO_3,       // 3条
            MahjongID.TIAO_4,       // 4条
            MahjongID.TIAO_6,       // 6条
            MahjongID.TIAO_8        // 8条
        };
        static bool IsGreen(MahjongID id) => GREEN_SET.Contains(id);

        /// <summary>绿色将牌</summary>
        const int HEAD_GREEN_PAIR = 12;

        /// <summary>绿色对子搭子</summary>
        const int DAZI_GREEN_PAIR = 10;

        /// <summary>
        /// 绿色单牌
        /// </summary>
        const int GREEN_SINGLE = 6;

        // 等待加分
        // 待牌用23或 34两面
        const int WAIT_23_OR_34 = 12;
        // 24条 kanchan
        const int WAIT_24_KANCHAN = 10;
        const int OTHER_WAIT_PENALTY = -4;

        const int NONGREEN_PAIR_PEN = -4;
        const int NONGREEN_SINGLE_PEN = -2;

        public static void Run(CalcContext ctx)
        {
            // ---------------------------------------------------------------
            // 鸣牌验证 + 鸣牌分
            // ---------------------------------------------------------------
            int meldBonus = 0;
            // A single bad meld makes the hand impossible, so the score is written as 0 and Run
            // returns before any split is scored.
            foreach (var meld in ctx.fuLouList)
            {
                if (meld.type == FaceType.Chi)
                {
                    // 吃：必须是234条
                    var tile = meld.tiles[0].ToID();
                    if (tile != MahjongID.TIAO_2)
                    {
                        ctx.yakuMatchScores[YakuType.Ryuuiisou] = 0; return;
                    }
                    meldBonus += FULOU_GREEN_MELD;
                }
                else // 碰 / 暗杠 / 明杠
                {
                    // Every non-chi meld is judged by its first tile alone.
                    var tile = meld.tiles[0].ToID();
                    if (!IsGreen(tile))
                    {
                        ctx.yakuMatchScores[YakuType.Ryuuiisou] = 0; return;
                    }
                    meldBonus += FULOU_GREEN_MELD;
                }
            }

            // ---------------------------------------------------------------
            // 拆牌结果评分
            // ---------------------------------------------------------------
            int best = 0;

            foreach (var split in ctx.splitResultEx)
            {
                // 验证手牌面子全绿
                bool notGreen = false;
                // Each split starts from the shared meld bonus, so two accepted melds give every
                // split a base of 48.
                int bonus = meldBonus;

                foreach (var face in split.faceList)
                {
                    if (face.IsShunZi())
                    {
                        // One non-green sequence or triplet discards the whole split rather than
                        // lowering its score; faces of any other kind add nothing.
                        if (!IsGreenShun234(face)) { notGreen = true; break; }
                        bonus += HAND_GREEN_SHUN;
                    }
                    else if (face.IsKeZi())
                    {
                        var tile = face.GetFirstTile();
                        if (!IsGreen(tile)) { notGreen = true; break; }
                        bonus += HAND_GREEN_TRIPLET;
                    }
                }
                if (notGreen) continue;
                if (split.IsHasHead())
                {
                    var headTile = split.head.GetFirstTile();
                    // A head counts +12 if green and -4 otherwise; a split with no head gets
                    // neither.
                    bonus += IsGreen(headTile) ? HEAD_GREEN_PAIR : NONGREEN_PAIR_PEN;
                }

                foreach (var dazi in split.daziList)
                {
                    var tile = dazi.GetFirstTile();
                    int daziType = dazi.GetDaziType();
                    // Bamboo partial sets earn points by their shape, while a partial set of any
                    // other suit costs -4.
                    if (tile.GetSuit() == TileSuit.TIAO)
                    {
                        int num = tile.GetNum();
                        // As a two-sided wait, a 2-3 pair waits on 4 and a 3-4 pair waits on 2. The bonus
                        // needs at least one of that tile still unseen. Other waits, such as 1 on
                        // a 2-3, are not counted because they are not green.
                        if (daziType == TileStackEx.StackDaziType.两面搭子 && (num == 2 || num == 3))
                        {
                            // 2条3条 / 3条4条
                            MahjongID waitWin = num == 2 ? MahjongID.TIAO_4 : MahjongID.TIAO_2;
                            // A count of 0 in ctx.yuPaiMap gives this shape no bonus, but no
                            // penalty either.
                            bonus += ctx.yuPaiMap[waitWin] >= 1 ? WAIT_23_OR_34 : 0;
                        }
                        else if (daziType == TileStackEx.StackDaziType.嵌张搭子 && num == 2)
                        {
                            //2条4条
                            bonus += ctx.yuPaiMap[MahjongID.TIAO_3] >= 1 ? WAIT_24_KANCHAN : 0;
                        }
                        else if (daziType == TileStackEx.StackDaziType.对子)
                        {
                            // A pair partial set of a green bamboo tile gets the
                            // same 10 as the 2-4 gap wait.
                            bonus += IsGreen(tile) ? WAIT_24_KANCHAN : NONGREEN_PAIR_PEN;
                        }
                        else
                        {
                            // Bamboo shapes that cannot finish green, such as a 5-6 two-sided wait
                            // or a 6-8 gap wait, cost -4.
                            bonus += NONGREEN_PAIR_PEN;
                        }
                    }
                    else
                    {
                        bonus += NONGREEN_PAIR_PEN;
                    }
                }

                // Each distinct leftover tile kind counts once, so two loose 6-bamboo give +6, not
                // +12.
                foreach (var id in split.remainTileStack.ConvertToIDList().Distinct())
                {
                    bonus += IsGreen(id) ? GREEN_SINGLE : NONGREEN_SINGLE_PEN;
                }
                // Worked example: a fa pon (24), a 2-3-4 sequence (24), a 6-bamboo head (12), a
                // 2-4 gap wait with a 3 unseen (10) and a loose 1-character (-2) give 68. Negative
                // totals become 0, and totals over 100 become 100.
                bonus = Math.Max(bonus, 0);
                bonus = Math.Min(bonus, 100);

                // Once a split reaches 100 no later split can beat it, so the loop stops early.
                best = Math.Max(best, bonus); if (best == 100) break; // 满分提前退出
            }
            // If every split is discarded or ctx.splitResultEx is empty, the stored score is 0.
            ctx.yakuMatchScores[YakuType.Ryuuiisou] = best;
        }
    }
}
