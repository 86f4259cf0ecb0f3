using System;
using System.Collections.Generic;


internal static class ListExtensions
{
	/// <summary>
	/// Matches by reference, not Equals, and replaces only the first occurrence. No match leaves
	/// the list unchanged.
	/// </summary>
	public static void ReplaceItem<T>(this IList<T> list, T oldItem, T newItem)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (!object.ReferenceEquals(list[i], oldItem))
				continue;
			list[i] = newItem;
			break;
		}
	}
}


public static class ClampHelper
{
	/// <summary>
	/// Bounds value to the range min..max. For example, Clamp(0, 15, 10) is 10. If min &gt; max,
	/// min wins.
	/// </summary>
	public static int Clamp(int min, int value, int max)
	{
		return Math.Max(min, Math.Min(value, max));
	}

	public static long Clamp(long min, long value, long max)
	{
		return Math.Max(min, Math.Min(value, max));
	}
}
