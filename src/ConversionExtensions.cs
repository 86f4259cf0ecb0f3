using System;
using System.Globalization;


public static class ConversionExtensions
{
	/// <summary>
	/// arg0 is the low word and arg1 the high word. For example, (1, 2) gives 8589934593. A high
	/// word of 0x80000000 or more makes the long negative.
	/// </summary>
	public static long CombineToLong(this uint arg0, uint arg1)
	{
		return (long)((ulong)arg0 | ((ulong)arg1 << 32));
	}

	public static ulong CombineToULong(this uint arg0, uint arg1)
	{
		return (ulong)arg0 | ((ulong)arg1 << 32);
	}

	public static int ToInt(this bool arg0)
	{
		return arg0 ? 1 : 0;
	}

	public static string ToZeroOneString(this bool arg0)
	{
		return arg0 ? "1" : "0";
	}

	/// <summary>
	/// An empty list always gives false.
	/// </summary>
	public static bool IsAnyOf(this int arg0, params int[] arg1)
	{
		return Array.Exists(arg1, (int elem) => elem == arg0);
	}

	public static string ToInvariantString(this int arg0)
	{
		return arg0.ToString(CultureInfo.InvariantCulture);
	}
}
