/*
 * Holds one meld as a FaceType plus its tile array, kept by reference rather than copied. The
 * constructor rejects null or empty arrays, chi or pong without exactly 3 tiles, kongs without
 * exactly 4, and any other type value.
 */
using System;

namespace MahjongAI.StandardMahjong;

internal class Face
{
	public FaceType type;

	public int[] tiles;

	public Face(FaceType type, int[] tiles)
	{
		if (tiles == null || tiles.Length == 0)
		{
			throw new ArgumentException("副露牌列表不能为空", "tiles");
		}
		switch (type)
		{
		case FaceType.Pong:
		case FaceType.Chi:
			if (tiles.Length != 3)
			{
				throw new ArgumentException("吃和碰必须包含3张牌", "tiles");
			}
			break;
		default:
			throw new ArgumentOutOfRangeException("type", "未知的副露类型");
		case FaceType.MingGang:
		case FaceType.AnGang:
		case FaceType.JiaGang:
			if (tiles.Length != 4)
			{
				throw new ArgumentException("杠必须包含4张牌", "tiles");
			}
			break;
		}
		this.type = type;
		this.tiles = tiles;
	}

	public bool IsGang()
	{
		if (type != FaceType.MingGang && type != FaceType.AnGang)
		{
			return type == FaceType.JiaGang;
		}
		return true;
	}

	/// <summary>
	/// Only AnGang is reported as not public; every other type returns true.
	/// </summary>
	public bool IsPublic()
	{
		return type != FaceType.AnGang;
	}
}
