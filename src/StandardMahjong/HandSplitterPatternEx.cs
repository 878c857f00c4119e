/*
 * Holds one candidate split of a hand: a head stack, sorted lists of faces and dazi, a leftover
 * stack and xiangTingCount. Reset lets one instance be reused between attempts.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

namespace MahjongAI.StandardMahjong;

internal class HandSplitterPatternEx
{
	public List<TileStackEx> faceList = new List<TileStackEx>();

	public List<TileStackEx> daziList = new List<TileStackEx>();

	public TileStackEx head;

	public TileStackEx remainTileStack;

	public int xiangTingCount;

	public void Reset()
	{
		// The head and leftover stacks are reset in place rather than set to null, so the same
		// objects carry over to the next split.
		head?.Reset();
		faceList.Clear();
		daziList.Clear();
		remainTileStack?.Reset();
		xiangTingCount = 9999;
	}

	public bool IsHasHeadInDazi()
	{
		for (int i = 0; i < daziList.Count; i++)
		{
			if (daziList[i].IsContainHead())
			{
				return true;
			}
		}
		return false;
	}

	private void AddWithSort(List<TileStackEx> list, TileStackEx newItem)
	{
		// Ordering uses the identity hash of the object, not its tiles. Two stacks with equal
		// contents can land in either order.
		int hash = RuntimeHelpers.GetHashCode(newItem);
		int i = 0;
		// Scanning past entries whose hash is less than or equal puts a new item after existing
		// equal hashes. For example, with hashes [3, 7], a new 7 is inserted at index 2.
		for (; i < list.Count && RuntimeHelpers.GetHashCode(list[i]) <= hash; i++)
		{
		}
		list.Insert(i, newItem);
	}

	public void AddFaceWithSort(TileStackEx newFace)
	{
		AddWithSort(faceList, newFace);
	}

	public void AddDaziWithSort(TileStackEx newDazi)
	{
		AddWithSort(daziList, newDazi);
	}

	public bool IsHasHead()
	{
		if (head == null)
		{
			return false;
		}
		return head.IsContainHead();
	}

	/// <summary>
	/// Throws if head is null, so call IsHasHead first.
	/// </summary>
	public MahjongID GetHead()
	{
		return head.GetFirstTile();
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendLine($"向听数: {xiangTingCount}");
		if (head != null)
		{
			stringBuilder.AppendLine($"雀头: {head}");
		}
		if (faceList.Count > 0)
		{
			stringBuilder.AppendLine("面子: " + string.Join(" | ", faceList));
		}
		if (daziList.Count > 0)
		{
			stringBuilder.AppendLine("搭子: " + string.Join(" | ", daziList));
		}
		if (remainTileStack != null)
		{
			stringBuilder.AppendLine($"余牌: {remainTileStack}");
		}
		// Empty lists and null stacks are left out. TrimEnd removes the newline added by the last
		// AppendLine.
		return stringBuilder.ToString().TrimEnd();
	}
}
