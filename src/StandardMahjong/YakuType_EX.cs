/*
 * Maps each YakuType value to its Chinese display name through a switch expression, with arms
 * grouped by han value in comments. Any value not listed falls through to 未知役.
 */
namespace MahjongAI.StandardMahjong
{
    /// <summary>
    /// YakuType 中文名称扩展
    /// </summary>
    internal static class YakuType_EX
    {
        /// <summary>
        /// The discard arm stops the compiler from warning about unlisted enum values, so new
        /// YakuType members must be added here by hand to get a proper name.
        /// </summary>
        public static string ToChinese(this YakuType y) => y switch
        {
            // 1番
            YakuType.Riichi => "立直",
            YakuType.Pinfu => "平和",
            YakuType.Tanyao => "断幺九",
            YakuType.Iipeikou => "一杯口",
            YakuType.Yakuhai => "役牌",
            // 2番
            YakuType.SanshokuDoukou => "三色同刻",
            YakuType.Toitoi => "对对和",
            YakuType.SanAnkou => "三暗刻",
            YakuType.Shousangen => "小三元",
            YakuType.Honroutou => "混老头",
            YakuType.Chiitoitsu => "七对子",
            // 3番
            YakuType.Chanta => "混全带幺九",
            YakuType.Ittsuu => "一气通贯",
            YakuType.SanshokuDoujun => "三色同顺",
            YakuType.Ryanpeikou => "二杯口",
            // 6番
            YakuType.Junchan => "纯全带幺九",
            YakuType.Honitsu => "混一色",
            // 7番
            YakuType.Chinitsu => "清一色",
            // 满贯+
            YakuType.Daisangen => "大三元",
            YakuType.Shousuushi => "小四喜",
            YakuType.Suuankou => "四暗刻",
            YakuType.Tsuuiisou => "字一色",
            YakuType.Ryuuiisou => "绿一色",
            YakuType.Chinroutou => "清老头",
            YakuType.KokushiMusou => "国士无双",
            YakuType.ChuurenPoutou => "九莲宝灯",
            YakuType.SuuankouTanki => "四暗刻单骑",
            YakuType.Kokushi13 => "国士无双十三面",
            YakuType.JunseiChuurenPoutou => "纯正九莲宝灯",
            YakuType.Daisuushi => "大四喜",
            _ => "未知役"
        };
    }
}
