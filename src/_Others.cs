using System;
using System.Collections.Generic;


internal static class ListExtensions
{
	/// <summary>
	/// Matches by reference, not Equals, and replaces only the first occurrence. No match leaves
	/// the list unchanged.
	/// </summary>
	public static void ReplaceItem<T>(this IList<T> arg0, T arg1, T arg2)
	{
		for (int i = 0; i < arg0.Count; i++)
		{
			T ts = arg0[i];
			if (!object.ReferenceEquals(ts, arg1))
				continue;
			arg0[i] = arg2;
			break;
		}
	}
}


public static class ClampHelper
{
	/// <summary>
	/// Bounds arg1 to the range arg0..arg2. For example, Clamp(0, 15, 10) is 10. If arg0 &gt; arg2,
	/// arg0 wins.
	/// </summary>
	public static int Clamp(int arg0, int arg1, int arg2)
	{
		return Math.Max(arg0, Math.Min(arg1, arg2));
	}

	public static long Clamp(long arg0, long arg1, long arg2)
	{
		return Math.Max(arg0, Math.Min(arg1, arg2));
	}
}
