using System;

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
