/*
 * Neighbour helpers that work on the integer value of a MahjongID. Each one returns NONE for NONE
 * and whenever the step would leave its accepted block. IsAdjacent instead groups values by decade
 * and treats values of 30 or more as standalone.
 */
using System.Runtime.CompilerServices;

namespace MahjongAI.StandardMahjong;

internal static class MahjongID_Tool
{
	public static MahjongID GetPreID(MahjongID srcID)
	{
		if (srcID == MahjongID.NONE)
		{
			return MahjongID.NONE;
		}
		int num = (int)srcID;
		// (uint)(num - 2) > 7 is true when num is below 2, because the subtraction wraps to a huge
		// value, or when num is above 9. So only 2–9, 12–19 and 22–29 pass. For example, 12 gives
		// 11, while 11 gives NONE.
		if ((uint)(num - 2) > 7u && (uint)(num - 12) > 7u && (uint)(num - 22) > 7u)
		{
			return MahjongID.NONE;
		}
		return (MahjongID)(num - 1);
	}

	public static MahjongID GetPreSkipID(MahjongID srcID)
	{
		if (srcID == MahjongID.NONE)
		{
			return MahjongID.NONE;
		}
		int num = (int)srcID;
		if ((uint)(num - 3) > 6u && (uint)(num - 13) > 6u && (uint)(num - 23) > 6u)
		{
			return MahjongID.NONE;
		}
		return (MahjongID)(num - 2);
	}

	public static MahjongID GetNextID(MahjongID srcID)
	{
		if (srcID == MahjongID.NONE)
		{
			return MahjongID.NONE;
		}
		int num = (int)srcID;
		if ((uint)(num - 1) > 7u && (uint)(num - 11) > 7u && (uint)(num - 21) > 7u)
		{
			return MahjongID.NONE;
		}
		return (MahjongID)(num + 1);
	}

	public static MahjongID GetNextSkipID(MahjongID srcID)
	{
		if (srcID == MahjongID.NONE)
		{
			return MahjongID.NONE;
		}
		int num = (int)srcID;
		// Accepts 1–7, 11–17 and 21–27, so 7 gives 9 while 8 gives NONE.
		if ((uint)(num - 1) > 6u && (uint)(num - 11) > 6u && (uint)(num - 21) > 6u)
		{
			return MahjongID.NONE;
		}
		return (MahjongID)(num + 2);
	}

	public static int GetNum(this MahjongID id)
	{
		return (int)id % 10;
	}

	public static MahjongID GetID(int pai)
	{
		if (pai == -1)
		{
			return MahjongID.NONE;
		}
		// -1 maps to NONE. Any other index outside 0–135 makes the List indexer throw
		// ArgumentOutOfRangeException.
		return MahjongID_Set.STANDARD136_MAHJONG_IDS[pai];
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsAdjacent(MahjongID a, MahjongID b, bool includePair = true)
	{
		int valueA = (int)a;
		int valueB = (int)b;
		if (valueA < 0 || valueB < 0)
		{
			return false;
		}
		if (valueA >= 30 || valueB >= 30)
		{
			if (includePair)
			{
				return valueA == valueB;
			}
			return false;
		}
		// Execution falls through only when both values lie in the same decade: 0–9, 10–19 or
		// 20–29. For example, 9 and 11 have a gap of 2 but return false here.
		if (((valueA >= 10 || valueB >= 10) && ((uint)(valueA - 10) >= 10u || (uint)(valueB - 10) >= 10u)) && (((uint)(valueA - 20) >= 10u || (uint)(valueB - 20) >= 10u) && (valueA < 20 || valueB < 20)))
		{
			return false;
		}
		int gap = valueA - valueB;
		if (gap < 0)
		{
			gap = -gap;
		}
		// With includePair, equal values (gap 0) also count as adjacent. Without it, only gaps of
		// 1 or 2 do.
		if (includePair)
		{
			return gap <= 2;
		}
		if (gap != 1)
		{
			return gap == 2;
		}
		return true;
	}
}
