using System.Runtime.CompilerServices;

namespace MahjongAI.StandardMahjong;

internal static class MahjongID_Tool
{
	/// <summary>
	/// The unsigned compare checks a range in one step: (uint)(num - 2) &gt; 7 is true when num is
	/// outside 2..9, since values below 2 wrap to large numbers.
	/// </summary>
	public static MahjongID GetPreID(MahjongID scrID)
	{
		if (scrID == MahjongID.NONE)
		{
			return MahjongID.NONE;
		}
		int num = (int)scrID;
		// Only suit values 2-9, 12-19 and 22-29 have a predecessor; for example 12 gives 11.
		if ((uint)(num - 2) > 7u && (uint)(num - 12) > 7u && (uint)(num - 22) > 7u)
		{
			return MahjongID.NONE;
		}
		return (MahjongID)(num - 1);
	}

	public static MahjongID GetPreSkipID(MahjongID scrID)
	{
		if (scrID == MahjongID.NONE)
		{
			return MahjongID.NONE;
		}
		int num = (int)scrID;
		// Needs values 3-9, 13-19 or 23-29 so that num - 2 stays in the same suit.
		if ((uint)(num - 3) > 6u && (uint)(num - 13) > 6u && (uint)(num - 23) > 6u)
		{
			return MahjongID.NONE;
		}
		return (MahjongID)(num - 2);
	}

	public static MahjongID GetNextID(MahjongID scrID)
	{
		if (scrID == MahjongID.NONE)
		{
			return MahjongID.NONE;
		}
		int num = (int)scrID;
		// Values 1-8, 11-18 or 21-28 have a successor in the same suit.
		if ((uint)(num - 1) > 7u && (uint)(num - 11) > 7u && (uint)(num - 21) > 7u)
		{
			return MahjongID.NONE;
		}
		return (MahjongID)(num + 1);
	}

	public static MahjongID GetNextSkipID(MahjongID scrID)
	{
		if (scrID == MahjongID.NONE)
		{
			return MahjongID.NONE;
		}
		int num = (int)scrID;
		// Values 1-7, 11-17 or 21-27, so num + 2 is at most 9, 19 or 29.
		if ((uint)(num - 1) > 6u && (uint)(num - 11) > 6u && (uint)(num - 21) > 6u)
		{
			return MahjongID.NONE;
		}
		return (MahjongID)(num + 2);
	}

	public static int GetNum(this MahjongID id)
	{
		// The last decimal digit; for example 17 gives 7.
		return (int)id % 10;
	}

	/// <summary>
	/// pai is a position in the 136-tile list (0 to 135); -1 means no tile, and other out-of-range
	/// values throw.
	/// </summary>
	public static MahjongID GetID(int pai)
	{
		if (pai == -1)
		{
			return MahjongID.NONE;
		}
		return MahjongID_Set.STANDARD136_MAHJONG_IDS[pai];
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsAdjacent(MahjongID a, MahjongID b, bool includePair = true)
	{
		int num = (int)a;
		int num2 = (int)b;
		if (num < 0 || num2 < 0)
		{
			return false;
		}
		// Values of 30 and above are honours, which only match an identical tile.
		if (num >= 30 || num2 >= 30)
		{
			if (includePair)
			{
				return num == num2;
			}
			return false;
		}
		// Rejects two tiles from different suits, where each suit is a band of ten values.
		if (((num >= 10 || num2 >= 10) && ((uint)(num - 10) >= 10u || (uint)(num2 - 10) >= 10u)) && (((uint)(num - 20) >= 10u || (uint)(num2 - 20) >= 10u) && (num < 20 || num2 < 20)))
		{
			return false;
		}
		int num3 = num - num2;
		if (num3 < 0)
		{
			num3 = -num3;
		}
		// Within a suit, a gap of 0 is a pair, and gaps of 1 or 2 are sequence neighbours; for
		// example 13 and 15 give a gap of 2.
		if (includePair)
		{
			return num3 <= 2;
		}
		if (num3 != 1)
		{
			return num3 == 2;
		}
		return true;
	}
}
