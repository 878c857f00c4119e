/*
 * Turns a hand written as Unicode mahjong tile characters into tile IDs, keeping the same order as
 * the string. Each tile symbol takes two UTF-16 chars, so the loop joins a high surrogate with the
 * char after it before looking it up. Any symbol that is not in the map gives MahjongID.NONE
 * rather than being skipped. A null or empty string gives an empty list.
 */
using MahjongAI.MahjongContext;
using MahjongAI.StandardMahjong;
using System;
using System.Collections.Generic;

namespace MahjongAI.Processors
{
    internal class HandStringToIDsProcessor
    {
        public static void Run(CalcContext calcContext)
        {
            calcContext.handIDs = Convert(calcContext.handMahjongText);
        }

        /// <summary>
        /// The keys are two-char strings covering 34 tile kinds: three suits of nine plus seven
        /// honors.
        /// </summary>
        private static readonly Dictionary<string, MahjongID> TileMap = new Dictionary<string, MahjongID>()
    {
        ["🀇"] = MahjongID.WAN_1,
        ["🀈"] = MahjongID.WAN_2,
        ["🀉"] = MahjongID.WAN_3,
        ["🀊"] = MahjongID.WAN_4,
        ["🀋"] = MahjongID.WAN_5,
        ["🀌"] = MahjongID.WAN_6,
        ["🀍"] = MahjongID.WAN_7,
        ["🀎"] = MahjongID.WAN_8,
        ["🀏"] = MahjongID.WAN_9,

        ["🀙"] = MahjongID.BING_1,
        ["🀚"] = MahjongID.BING_2,
        ["🀛"] = MahjongID.BING_3,
        ["🀜"] = MahjongID.BING_4,
        ["🀝"] = MahjongID.BING_5,
        ["🀞"] = MahjongID.BING_6,
        ["🀟"] = MahjongID.BING_7,
        ["🀠"] = MahjongID.BING_8,
        ["🀡"] = MahjongID.BING_9,

        ["🀐"] = MahjongID.TIAO_1,
        ["🀑"] = MahjongID.TIAO_2,
        ["🀒"] = MahjongID.TIAO_3,
        ["🀓"] = MahjongID.TIAO_4,
        ["🀔"] = MahjongID.TIAO_5,
        ["🀕"] = MahjongID.TIAO_6,
        ["🀖"] = MahjongID.TIAO_7,
        ["🀗"] = MahjongID.TIAO_8,
        ["🀘"] = MahjongID.TIAO_9,

        ["🀀"] = MahjongID.FENG_DONG,
        ["🀁"] = MahjongID.FENG_NAN,
        ["🀂"] = MahjongID.FENG_XI,
        ["🀃"] = MahjongID.FENG_BEI,
        ["🀄"] = MahjongID.SANYUAN_ZHONG,
        ["🀅"] = MahjongID.SANYUAN_FA,
        ["🀆"] = MahjongID.SANYUAN_BAI
    };

        private static List<MahjongID> Convert(string handString)
        {
            List<MahjongID> handIDs = new List<MahjongID>();

            if (string.IsNullOrEmpty(handString))
                return handIDs;

            for (int i = 0; i < handString.Length; i++)
            {
                string currentChar;

                // 检查是否是高代理对（Emoji 是两个 Char）
                if (char.IsHighSurrogate(handString[i]) && i + 1 < handString.Length)
                {
                    currentChar = handString.Substring(i, 2);
                    // Together with the loop's own increment, this moves past both halves of the
                    // pair.
                    i++; // 跳过下一个字符
                }
                else
                {
                    currentChar = handString[i].ToString();
                }

                if (TileMap.TryGetValue(currentChar, out MahjongID tileID))
                {
                    handIDs.Add(tileID);
                }
                else
                {
                    handIDs.Add(MahjongID.NONE);
                }
            }

            return handIDs;
        }
    }
}
