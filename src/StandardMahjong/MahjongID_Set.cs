/*
 * Static MahjongID lists grouped by category. Each follows the same order: WAN, BING and TIAO from
 * 1 to 9, then the four FENG and three SANYUAN values. These are public mutable fields shared by
 * every caller, so changing one changes every lookup that reads it. MahjongID_Tool.GetID relies on
 * STANDARD136_MAHJONG_IDS keeping its order and length.
 */
using System.Collections.Generic;

namespace MahjongAI.StandardMahjong;

internal class MahjongID_Set
{
	/// <summary>
	/// Seven entries: the four FENG_PAI values followed by the three SANYUAN_PAI values, in the
	/// same order.
	/// </summary>
	public static List<MahjongID> ZI_PAI = new List<MahjongID>
	{
		MahjongID.FENG_DONG,
		MahjongID.FENG_NAN,
		MahjongID.FENG_XI,
		MahjongID.FENG_BEI,
		MahjongID.SANYUAN_BAI,
		MahjongID.SANYUAN_FA,
		MahjongID.SANYUAN_ZHONG
	};

	/// <summary>
	/// Four entries, DONG, NAN, XI and BEI, the same as the first four of ZI_PAI.
	/// </summary>
	public static List<MahjongID> FENG_PAI = new List<MahjongID>
	{
		MahjongID.FENG_DONG,
		MahjongID.FENG_NAN,
		MahjongID.FENG_XI,
		MahjongID.FENG_BEI
	};

	/// <summary>
	/// Three entries, BAI, FA and ZHONG, the same as the last three of ZI_PAI.
	/// </summary>
	public static List<MahjongID> SANYUAN_PAI = new List<MahjongID>
	{
		MahjongID.SANYUAN_BAI,
		MahjongID.SANYUAN_FA,
		MahjongID.SANYUAN_ZHONG
	};

	/// <summary>
	/// Thirteen entries: the 1 and 9 of WAN, BING and TIAO, then all seven ZI_PAI values. A single
	/// membership test against this list covers both the suit ends and every FENG and SANYUAN
	/// value.
	/// </summary>
	public static List<MahjongID> YAOJIU_ZI_PAI = new List<MahjongID>
	{
		MahjongID.WAN_1,
		MahjongID.WAN_9,
		MahjongID.BING_1,
		MahjongID.BING_9,
		MahjongID.TIAO_1,
		MahjongID.TIAO_9,
		MahjongID.FENG_DONG,
		MahjongID.FENG_NAN,
		MahjongID.FENG_XI,
		MahjongID.FENG_BEI,
		MahjongID.SANYUAN_BAI,
		MahjongID.SANYUAN_FA,
		MahjongID.SANYUAN_ZHONG
	};

	/// <summary>
	/// Twenty-seven entries: WAN_PAI, BING_PAI and TIAO_PAI joined in that order.
	/// </summary>
	public static List<MahjongID> NUMBER_PAI = new List<MahjongID>
	{
		MahjongID.WAN_1,
		MahjongID.WAN_2,
		MahjongID.WAN_3,
		MahjongID.WAN_4,
		MahjongID.WAN_5,
		MahjongID.WAN_6,
		MahjongID.WAN_7,
		MahjongID.WAN_8,
		MahjongID.WAN_9,
		MahjongID.BING_1,
		MahjongID.BING_2,
		MahjongID.BING_3,
		MahjongID.BING_4,
		MahjongID.BING_5,
		MahjongID.BING_6,
		MahjongID.BING_7,
		MahjongID.BING_8,
		MahjongID.BING_9,
		MahjongID.TIAO_1,
		MahjongID.TIAO_2,
		MahjongID.TIAO_3,
		MahjongID.TIAO_4,
		MahjongID.TIAO_5,
		MahjongID.TIAO_6,
		MahjongID.TIAO_7,
		MahjongID.TIAO_8,
		MahjongID.TIAO_9
	};

	/// <summary>
	/// Thirty-four entries: NUMBER_PAI followed by ZI_PAI. Each kind appears once and NONE is
	/// absent.
	/// </summary>
	public static List<MahjongID> STANDARD_PAI = new List<MahjongID>
	{
		MahjongID.WAN_1,
		MahjongID.WAN_2,
		MahjongID.WAN_3,
		MahjongID.WAN_4,
		MahjongID.WAN_5,
		MahjongID.WAN_6,
		MahjongID.WAN_7,
		MahjongID.WAN_8,
		MahjongID.WAN_9,
		MahjongID.BING_1,
		MahjongID.BING_2,
		MahjongID.BING_3,
		MahjongID.BING_4,
		MahjongID.BING_5,
		MahjongID.BING_6,
		MahjongID.BING_7,
		MahjongID.BING_8,
		MahjongID.BING_9,
		MahjongID.TIAO_1,
		MahjongID.TIAO_2,
		MahjongID.TIAO_3,
		MahjongID.TIAO_4,
		MahjongID.TIAO_5,
		MahjongID.TIAO_6,
		MahjongID.TIAO_7,
		MahjongID.TIAO_8,
		MahjongID.TIAO_9,
		MahjongID.FENG_DONG,
		MahjongID.FENG_NAN,
		MahjongID.FENG_XI,
		MahjongID.FENG_BEI,
		MahjongID.SANYUAN_BAI,
		MahjongID.SANYUAN_FA,
		MahjongID.SANYUAN_ZHONG
	};

	/// <summary>
	/// Nine entries, 1 through 9 in order. BING_PAI and TIAO_PAI follow the same pattern.
	/// </summary>
	public static List<MahjongID> WAN_PAI = new List<MahjongID>
	{
		MahjongID.WAN_1,
		MahjongID.WAN_2,
		MahjongID.WAN_3,
		MahjongID.WAN_4,
		MahjongID.WAN_5,
		MahjongID.WAN_6,
		MahjongID.WAN_7,
		MahjongID.WAN_8,
		MahjongID.WAN_9
	};

	public static List<MahjongID> BING_PAI = new List<MahjongID>
	{
		MahjongID.BING_1,
		MahjongID.BING_2,
		MahjongID.BING_3,
		MahjongID.BING_4,
		MahjongID.BING_5,
		MahjongID.BING_6,
		MahjongID.BING_7,
		MahjongID.BING_8,
		MahjongID.BING_9
	};

	public static List<MahjongID> TIAO_PAI = new List<MahjongID>
	{
		MahjongID.TIAO_1,
		MahjongID.TIAO_2,
		MahjongID.TIAO_3,
		MahjongID.TIAO_4,
		MahjongID.TIAO_5,
		MahjongID.TIAO_6,
		MahjongID.TIAO_7,
		MahjongID.TIAO_8,
		MahjongID.TIAO_9
	};

	/// <summary>
	/// 136 entries: each of the 34 STANDARD_PAI kinds repeated four times in STANDARD_PAI order.
	/// Index i therefore holds STANDARD_PAI[i / 4]. For example, indexes 0 to 3 are WAN_1, 4 is
	/// WAN_2, and 135 is SANYUAN_ZHONG.
	/// </summary>
	public static List<MahjongID> STANDARD136_MAHJONG_IDS = new List<MahjongID>
	{
		MahjongID.WAN_1,
		MahjongID.WAN_1,
		MahjongID.WAN_1,
		MahjongID.WAN_1,
		MahjongID.WAN_2,
		MahjongID.WAN_2,
		MahjongID.WAN_2,
		MahjongID.WAN_2,
		MahjongID.WAN_3,
		MahjongID.WAN_3,
		MahjongID.WAN_3,
		MahjongID.WAN_3,
		MahjongID.WAN_4,
		MahjongID.WAN_4,
		MahjongID.WAN_4,
		MahjongID.WAN_4,
		MahjongID.WAN_5,
		MahjongID.WAN_5,
		MahjongID.WAN_5,
		MahjongID.WAN_5,
		MahjongID.WAN_6,
		MahjongID.WAN_6,
		MahjongID.WAN_6,
		MahjongID.WAN_6,
		MahjongID.WAN_7,
		MahjongID.WAN_7,
		MahjongID.WAN_7,
		MahjongID.WAN_7,
		MahjongID.WAN_8,
		MahjongID.WAN_8,
		MahjongID.WAN_8,
		MahjongID.WAN_8,
		MahjongID.WAN_9,
		MahjongID.WAN_9,
		MahjongID.WAN_9,
		MahjongID.WAN_9,
		MahjongID.BING_1,
		MahjongID.BING_1,
		MahjongID.BING_1,
		MahjongID.BING_1,
		MahjongID.BING_2,
		MahjongID.BING_2,
		MahjongID.BING_2,
		MahjongID.BING_2,
		MahjongID.BING_3,
		MahjongID.BING_3,
		MahjongID.BING_3,
		MahjongID.BING_3,
		MahjongID.BING_4,
		MahjongID.BING_4,
		MahjongID.BING_4,
		MahjongID.BING_4,
		MahjongID.BING_5,
		MahjongID.BING_5,
		MahjongID.BING_5,
		MahjongID.BING_5,
		MahjongID.BING_6,
		MahjongID.BING_6,
		MahjongID.BING_6,
		MahjongID.BING_6,
		MahjongID.BING_7,
		MahjongID.BING_7,
		MahjongID.BING_7,
		MahjongID.BING_7,
		MahjongID.BING_8,
		MahjongID.BING_8,
		MahjongID.BING_8,
		MahjongID.BING_8,
		MahjongID.BING_9,
		MahjongID.BING_9,
		MahjongID.BING_9,
		MahjongID.BING_9,
		MahjongID.TIAO_1,
		MahjongID.TIAO_1,
		MahjongID.TIAO_1,
		MahjongID.TIAO_1,
		MahjongID.TIAO_2,
		MahjongID.TIAO_2,
		MahjongID.TIAO_2,
		MahjongID.TIAO_2,
		MahjongID.TIAO_3,
		MahjongID.TIAO_3,
		MahjongID.TIAO_3,
		MahjongID.TIAO_3,
		MahjongID.TIAO_4,
		MahjongID.TIAO_4,
		MahjongID.TIAO_4,
		MahjongID.TIAO_4,
		MahjongID.TIAO_5,
		MahjongID.TIAO_5,
		MahjongID.TIAO_5,
		MahjongID.TIAO_5,
		MahjongID.TIAO_6,
		MahjongID.TIAO_6,
		MahjongID.TIAO_6,
		MahjongID.TIAO_6,
		MahjongID.TIAO_7,
		MahjongID.TIAO_7,
		MahjongID.TIAO_7,
		MahjongID.TIAO_7,
		MahjongID.TIAO_8,
		MahjongID.TIAO_8,
		MahjongID.TIAO_8,
		MahjongID.TIAO_8,
		MahjongID.TIAO_9,
		MahjongID.TIAO_9,
		MahjongID.TIAO_9,
		MahjongID.TIAO_9,
		MahjongID.FENG_DONG,
		MahjongID.FENG_DONG,
		MahjongID.FENG_DONG,
		MahjongID.FENG_DONG,
		MahjongID.FENG_NAN,
		MahjongID.FENG_NAN,
		MahjongID.FENG_NAN,
		MahjongID.FENG_NAN,
		MahjongID.FENG_XI,
		MahjongID.FENG_XI,
		MahjongID.FENG_XI,
		MahjongID.FENG_XI,
		MahjongID.FENG_BEI,
		MahjongID.FENG_BEI,
		MahjongID.FENG_BEI,
		MahjongID.FENG_BEI,
		MahjongID.SANYUAN_BAI,
		MahjongID.SANYUAN_BAI,
		MahjongID.SANYUAN_BAI,
		MahjongID.SANYUAN_BAI,
		MahjongID.SANYUAN_FA,
		MahjongID.SANYUAN_FA,
		MahjongID.SANYUAN_FA,
		MahjongID.SANYUAN_FA,
		MahjongID.SANYUAN_ZHONG,
		MahjongID.SANYUAN_ZHONG,
		MahjongID.SANYUAN_ZHONG,
		MahjongID.SANYUAN_ZHONG
	};
}
