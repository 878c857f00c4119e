/*
 * Declares the tile, suit, meld and yaku enumerations. Tile IDs are grouped by tens: the numbered
 * suits take 1-9, 11-19 and 21-29, winds 31-34, dragons 41-43 and flowers 51-54. A numbered tile's
 * rank is therefore its ones digit, e.g. BING_7 = 17 has rank 7.
 */
namespace MahjongAI.StandardMahjong
{
    /// <summary>
    /// NONE = -9999 lies outside every group and marks an unknown tile.
    /// </summary>
    internal enum MahjongID
    {
        // 万
        WAN_1 = 1,
        WAN_2 = 2,
        WAN_3 = 3,
        WAN_4 = 4,
        WAN_5 = 5,
        WAN_6 = 6,
        WAN_7 = 7,
        WAN_8 = 8,
        WAN_9 = 9,

        // 饼
        BING_1 = 11,
        BING_2 = 12,
        BING_3 = 13,
        BING_4 = 14,
        BING_5 = 15,
        BING_6 = 16,
        BING_7 = 17,
        BING_8 = 18,
        BING_9 = 19,

        // 条
        TIAO_1 = 21,
        TIAO_2 = 22,
        TIAO_3 = 23,
        TIAO_4 = 24,
        TIAO_5 = 25,
        TIAO_6 = 26,
        TIAO_7 = 27,
        TIAO_8 = 28,
        TIAO_9 = 29,

        // 风牌
        FENG_DONG = 31,
        FENG_NAN = 32,
        FENG_XI = 33,
        FENG_BEI = 34,

        // 三元牌
        SANYUAN_BAI = 41,
        SANYUAN_FA = 42,
        SANYUAN_ZHONG = 43,

        // 花牌
        STYLE_1 = 51,
        STYLE_2 = 52,
        STYLE_3 = 53,
        STYLE_4 = 54,

        // 未知编号
        NONE = -9999
    }

    /// <summary>
    /// 麻将牌类型
    /// </summary>
    internal enum TileSuit
    {
        /// <summary>
        /// None is 0, the value of an unset TileSuit.
        /// </summary>
        None,
        WAN,      // 数牌·万
        BING,     // 数牌·饼
        TIAO      // 数牌·条
    }

    /// <summary>
    /// 副露类型
    /// </summary>
    internal enum FaceType
    {
        /// <summary>
        /// Values 0-4 follow MeldKind's order, so a cast between the two keeps the matching meld.
        /// </summary>
        Chi,
        Pong,
        MingGang,
        AnGang,
        JiaGang
    }

    /// <summary>
    /// Implicit values run 0-17 for regular yaku, 18-25 for yakuman and 26-29 for double yakuman.
    /// </summary>
    internal enum YakuType
    {
        // 普通役
        Riichi,
        Pinfu,
        Tanyao,
        Iipeikou,
        Yakuhai,
        SanshokuDoukou,
        Toitoi,
        SanAnkou,
        Shousangen,
        Honroutou,
        Chiitoitsu,
        Chanta,
        Ittsuu,
        SanshokuDoujun,
        Ryanpeikou,
        Junchan,
        Honitsu,
        Chinitsu,

        // 役满
        Daisangen,
        Shousuushi,
        Suuankou,
        Tsuuiisou,
        Ryuuiisou,
        Chinroutou,
        KokushiMusou,
        ChuurenPoutou,

        // 役满（双倍）
        SuuankouTanki,
        Kokushi13,
        JunseiChuurenPoutou,
        Daisuushi
    }
}
