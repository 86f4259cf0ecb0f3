using System;
using System.Globalization;


public static class ConversionExtensions
{
	/// <summary>
	/// <paramref name="lowWord"/> is the low word and <paramref name="highWord"/> the high word. For example, (1, 2) gives 8589934593. A high
	/// word of 0x80000000 or more makes the long negative.
	/// </summary>
	public static long CombineToLong(this uint lowWord, uint highWord)
	{
		return (long)((ulong)lowWord | ((ulong)highWord << 32));
	}

	public static ulong CombineToULong(this uint lowWord, uint highWord)
	{
		return (ulong)lowWord | ((ulong)highWord << 32);
	}

	public static int ToInt(this bool value)
	{
		return value ? 1 : 0;
	}

	public static string ToZeroOneString(this bool value)
	{
		return value ? "1" : "0";
	}

	/// <summary>
	/// An empty list always gives false.
	/// </summary>
	public static bool IsAnyOf(this int value, params int[] values)
	{
		return Array.Exists(values, (int elem) => elem == value);
	}

	public static string ToInvariantString(this int value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}
}
