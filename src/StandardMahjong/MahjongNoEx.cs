/*
 * Reports whether a 136-tile index is a red five, treating the last index of each five in
 * STANDARD136_MAHJONG_IDS as that suit's red copy.
 */
using System;

namespace MahjongAI.StandardMahjong
{
     internal static class MahjongNoEx
     {
        /// <summary>
        /// LastIndexOf yields -1 if the five is absent from the list.
        /// </summary>
        private static readonly int RED_WAN_5 = MahjongID_Set.STANDARD136_MAHJONG_IDS.LastIndexOf(MahjongID.WAN_5);
        private static readonly int RED_BING_5 = MahjongID_Set.STANDARD136_MAHJONG_IDS.LastIndexOf(MahjongID.BING_5);
        private static readonly int RED_TIAO_5 = MahjongID_Set.STANDARD136_MAHJONG_IDS.LastIndexOf(MahjongID.TIAO_5);

        public static bool IsRedDora(this int tileNo) => tileNo == RED_WAN_5 || tileNo == RED_BING_5 || tileNo == RED_TIAO_5;
     }
}
