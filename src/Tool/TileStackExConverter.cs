using System.Collections.Generic;
using MahjongAI.StandardMahjong;

namespace MahjongAI.Tool
{
    /// <summary>
    /// 高性能麻将牌转换器 O(1)
    /// <para>- 使用静态字典缓存转换结果，避免重复分配内存</para>
    /// <para>- 采用直接查表访问，时间复杂度O(1)</para>
    /// </summary>
    internal static class TileStackExConverter
    {
        /// <summary>
        /// MahjongID → 索引字典
        /// 索引排序：[万 0-8][饼 11-19][条 22-30][字 33-51，每种间隔3]
        /// </summary>
        public static readonly Dictionary<MahjongID, int> ID_TO_INDEX = new()
        {
            // 0-8、11-19、22-30（与整条线单调一致）
            { MahjongID.WAN_1, 0 }, { MahjongID.WAN_2, 1 }, { MahjongID.WAN_3, 2 }, { MahjongID.WAN_4, 3 }, { MahjongID.WAN_5, 4 }, { MahjongID.WAN_6, 5 }, { MahjongID.WAN_7, 6 }, { MahjongID.WAN_8, 7 }, { MahjongID.WAN_9, 8 },
            { MahjongID.BING_1, 11 }, { MahjongID.BING_2, 12 }, { MahjongID.BING_3, 13 }, { MahjongID.BING_4, 14 }, { MahjongID.BING_5, 15 }, { MahjongID.BING_6, 16 }, { MahjongID.BING_7, 17 }, { MahjongID.BING_8, 18 }, { MahjongID.BING_9, 19 },
            { MahjongID.TIAO_1, 22 }, { MahjongID.TIAO_2, 23 }, { MahjongID.TIAO_3, 24 }, { MahjongID.TIAO_4, 25 }, { MahjongID.TIAO_5, 26 }, { MahjongID.TIAO_6, 27 }, { MahjongID.TIAO_7, 28 }, { MahjongID.TIAO_8, 29 }, { MahjongID.TIAO_9, 30 },

            // NOTE: 风牌东南西北 & 三元牌后面可穿插补充 ▲
            { MahjongID.FENG_DONG, 33 }, { MahjongID.FENG_NAN, 36 }, { MahjongID.FENG_XI, 39 }, { MahjongID.FENG_BEI, 42 },
            { MahjongID.SANYUAN_BAI, 45 }, { MahjongID.SANYUAN_FA, 48 }, { MahjongID.SANYUAN_ZHONG, 51 },
        };

        /// <summary>
        /// 索引 → MahjongID Mapping
        /// </summary>
        public static readonly Dictionary<int, MahjongID> INDEX_TO_ID = new()
        {
            // 0-8、11-19、22-30（与整条线单调一致）
            { 0, MahjongID.WAN_1 }, { 1, MahjongID.WAN_2 }, { 2, MahjongID.WAN_3 }, { 3, MahjongID.WAN_4 }, { 4, MahjongID.WAN_5 }, { 5, MahjongID.WAN_6 }, { 6, MahjongID.WAN_7 }, { 7, MahjongID.WAN_8 }, { 8, MahjongID.WAN_9 },
            { 11, MahjongID.BING_1 }, { 12, MahjongID.BING_2 }, { 13, MahjongID.BING_3 }, { 14, MahjongID.BING_4 }, { 15, MahjongID.BING_5 }, { 16, MahjongID.BING_6 }, { 17, MahjongID.BING_7 }, { 18, MahjongID.BING_8 }, { 19, MahjongID.BING_9 },
            { 22, MahjongID.TIAO_1 }, { 23, MahjongID.TIAO_2 }, { 24, MahjongID.TIAO_3 }, { 25, MahjongID.TIAO_4 }, { 26, MahjongID.TIAO_5 }, { 27, MahjongID.TIAO_6 }, { 28, MahjongID.TIAO_7 }, { 29, MahjongID.TIAO_8 }, { 30, MahjongID.TIAO_9 },

            // NOTE: 风牌东南西北 & 三元牌后面可穿插补充 ▲
            { 33, MahjongID.FENG_DONG }, { 36, MahjongID.FENG_NAN }, { 39, MahjongID.FENG_XI }, { 42, MahjongID.FENG_BEI },
            { 45, MahjongID.SANYUAN_BAI }, { 48, MahjongID.SANYUAN_FA }, { 51, MahjongID.SANYUAN_ZHONG }
        };


        /// <summary>
        /// 将单张 MahjongID 转换为数组索引
        /// </summary>
        public static int ToIndex(MahjongID id) => ID_TO_INDEX.TryGetValue(id, out int idx) ? idx : -1;

        /// <summary>
        /// 将索引转换为 MahjongID；未知索引返回 NONE
        /// </summary>
        public static MahjongID ToMahjongID(int index) => INDEX_TO_ID.TryGetValue(index, out var id) ? id : MahjongID.NONE;
    }
}
