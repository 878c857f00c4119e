/*
 * Extension helpers on MahjongID: range tests for the three number suits, set-membership tests for
 * honor and terminal/honor tiles, a suit lookup, int-to-ID conversion, and two display formatters.
 * Each formatter looks up every tile in its own static dictionary. The range tests compare enum
 * values, so they rely on each suit's 1–9 members being contiguous in MahjongID.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MahjongAI.StandardMahjong
{
    /// <summary>
    /// MahjongID 扩展方法工具类
    /// </summary>
    internal static class MahjongID_EX
    {
        /// <summary>
        /// Inclusive comparison on enum values: any member whose value lies between WAN_1 and WAN_9
        /// counts as wan.
        /// </summary>
        public static bool IsWan(this MahjongID id) => id >= MahjongID.WAN_1 && id <= MahjongID.WAN_9;

        public static bool IsBing(this MahjongID id) => id >= MahjongID.BING_1 && id <= MahjongID.BING_9;

        public static bool IsTiao(this MahjongID id) => id >= MahjongID.TIAO_1 && id <= MahjongID.TIAO_9;

        /// <summary>
        /// Membership test against the MahjongID_Set.ZI_PAI collection.
        /// </summary>
        public static bool IsHonor(this MahjongID id) => MahjongID_Set.ZI_PAI.Contains(id);

        /// <summary>
        /// Tests membership in MahjongID_Set.YAOJIU_ZI_PAI; CalcStatsProcessor combines it with
        /// IsHonor when counting terminal and honor tiles.
        /// </summary>
        public static bool IsTerminal(this MahjongID id) => MahjongID_Set.YAOJIU_ZI_PAI.Contains(id);

        /// <summary>
        /// Checks wan, then bing, then tiao; honors and any other value return TileSuit.None.
        /// </summary>
        public static TileSuit GetSuit(this MahjongID id)
        {
            if (IsWan(id)) return TileSuit.WAN;
            if (IsBing(id)) return TileSuit.BING;
            if (IsTiao(id)) return TileSuit.TIAO;
            return TileSuit.None;
        }

        /// <summary>
        /// Converts an int to a MahjongID by delegating to MahjongID_Tool.GetID.
        /// </summary>
        public static MahjongID ToID(this int pai) => MahjongID_Tool.GetID(pai);

        /// <summary>
        /// 将牌集合转为 Unicode 麻将符号字符串
        /// </summary>
        public static string ToSymbolString(this IEnumerable<MahjongID> hand)
        {
            // Symbols are joined with no separator, and any ID without a map entry, such as NONE,
            // appears as "?".
            return string.Join("", hand.Select(id => _symbolMap.TryGetValue(id, out var sym) ? sym : "?"));
        }

        /// <summary>
        /// 将牌集合转为中文字符串
        /// </summary>
        public static string ToChineseString(this IEnumerable<MahjongID> hand)
        {
            // Names are joined with single spaces, and IDs without a map entry appear as "?".
            return string.Join(" ", hand.Select(id => _chineseMap.TryGetValue(id, out var ch) ? ch : "?"));
        }

        // 映射 Unicode 麻将字符
        private static readonly Dictionary<MahjongID, string> _symbolMap = new()
        {
            // 万
            { MahjongID.WAN_1, "🀇" }, { MahjongID.WAN_2, "🀈" },
            { MahjongID.WAN_3, "🀉" }, { MahjongID.WAN_4, "🀊" },
            { MahjongID.WAN_5, "🀋" }, { MahjongID.WAN_6, "🀌" },
            { MahjongID.WAN_7, "🀍" }, { MahjongID.WAN_8, "🀎" },
            { MahjongID.WAN_9, "🀏" },
            
            // 饼
            { MahjongID.BING_1, "🀙" }, { MahjongID.BING_2, "🀚" },
            { MahjongID.BING_3, "🀛" }, { MahjongID.BING_4, "🀜" },
            { MahjongID.BING_5, "🀝" }, { MahjongID.BING_6, "🀞" },
            { MahjongID.BING_7, "🀟" }, { MahjongID.BING_8, "🀠" },
            { MahjongID.BING_9, "🀡" },
            
            // 条
            { MahjongID.TIAO_1, "🀐" }, { MahjongID.TIAO_2, "🀑" },
            { MahjongID.TIAO_3, "🀒" }, { MahjongID.TIAO_4, "🀓" },
            { MahjongID.TIAO_5, "🀔" }, { MahjongID.TIAO_6, "🀕" },
            { MahjongID.TIAO_7, "🀖" }, { MahjongID.TIAO_8, "🀗" },
            { MahjongID.TIAO_9, "🀘" },
            
            // 字牌
            { MahjongID.FENG_DONG, "🀀" }, { MahjongID.FENG_NAN, "🀁" },
            { MahjongID.FENG_XI, "🀂" }, { MahjongID.FENG_BEI, "🀃" },
            { MahjongID.SANYUAN_BAI, "🀆" }, { MahjongID.SANYUAN_FA, "🀅" },
            { MahjongID.SANYUAN_ZHONG, "🀄" }
        };

        // 映射 中文简称
        private static readonly Dictionary<MahjongID, string> _chineseMap = new()
        {
            // 万
            { MahjongID.WAN_1, "一万" }, { MahjongID.WAN_2, "二万" }, 
            { MahjongID.WAN_3, "三万" }, { MahjongID.WAN_4, "四万" }, 
            { MahjongID.WAN_5, "五万" }, { MahjongID.WAN_6, "六万" }, 
            { MahjongID.WAN_7, "七万" }, { MahjongID.WAN_8, "八万" }, 
            { MahjongID.WAN_9, "九万" },
            
            // 饼
            { MahjongID.BING_1, "一饼" }, { MahjongID.BING_2, "二饼" }, 
            { MahjongID.BING_3, "三饼" }, { MahjongID.BING_4, "四饼" },
            { MahjongID.BING_5, "五饼" }, { MahjongID.BING_6, "六饼" }, 
            { MahjongID.BING_7, "七饼" }, { MahjongID.BING_8, "八饼" }, 
            { MahjongID.BING_9, "九饼" },
            
            // 条
            { MahjongID.TIAO_1, "一条" }, { MahjongID.TIAO_2, "二条" }, 
            { MahjongID.TIAO_3, "三条" }, { MahjongID.TIAO_4, "四条" },
            { MahjongID.TIAO_5, "五条" }, { MahjongID.TIAO_6, "六条" },
            { MahjongID.TIAO_7, "七条" }, { MahjongID.TIAO_8, "八条" },
            { MahjongID.TIAO_9, "九条" },
            
            // 字牌
            { MahjongID.FENG_DONG, "东" }, { MahjongID.FENG_NAN, "南" },
            { MahjongID.FENG_XI, "西" }, { MahjongID.FENG_BEI, "北" },
            { MahjongID.SANYUAN_BAI, "白" }, { MahjongID.SANYUAN_FA, "发" }, 
            { MahjongID.SANYUAN_ZHONG, "中" }
        };

    }
}
