using System;
using System.Collections.Generic;
using System.Globalization;


internal static class StringExtensions
{
	/// <summary>
	/// Per-thread scratch separator arrays reused by the Split and Trim helpers, so those calls
	/// allocate no array each time. ThreadStatic stops threads from overwriting each other's
	/// separator.
	/// </summary>
	[ThreadStatic]
	private static char[] s_singleChar;

	[ThreadStatic]
	private static string[] s_singleString;

	[ThreadStatic]
	private static string[] s_doubleString;

	public static bool IsNullOrEmpty([ValueFlag(false)] this string arg0)
	{
		return arg0 == null || arg0.Length == 0;
	}

	public static bool HasNoLength([ValueFlag(false)] this string arg0)
	{
		return arg0 == null || arg0.Length == 0;
	}

	public static bool HasValue([ValueFlag(true)] this string arg0)
	{
		return !IsNullOrEmpty(arg0);
	}

	public static bool IsNullOrWhiteSpace([ValueFlag(false)] this string arg0)
	{
		return string.IsNullOrWhiteSpace(arg0);
	}

	public static string OrEmpty(this string arg0)
	{
		return arg0 ?? string.Empty;
	}

	public static string ToStringOrEmpty(this object arg0)
	{
		// Concatenating with Empty turns a null object, or a null ToString result, into an empty
		// string.
		return string.Empty + arg0?.ToString();
	}

	public static string ToStringSafe(this object arg0)
	{
		return string.Empty + arg0?.ToString();
	}

	public static string TrimOrEmpty(this string arg0)
	{
		return (arg0 ?? string.Empty).Trim();
	}

	/// <summary>
	/// The separator defaults to a comma. Null elements become empty text.
	/// </summary>
	public static string JoinWith(this string[] arg0, string arg1 = ",")
	{
		return string.Join(arg1, arg0);
	}

	public static string JoinWith(this IEnumerable<string> arg0, string arg1)
	{
		return string.Join(arg1, arg0);
	}

	/// <summary>
	/// Uses ordinal, culture-independent matching. A null arg0 or arg1 throws.
	/// </summary>
	public static bool ContainsIgnoreCase(this string arg0, string arg1)
	{
		return arg0.IndexOf(arg1, StringComparison.OrdinalIgnoreCase) >= 0;
	}

	/// <summary>
	/// Returns '\0' for an empty string. A null string throws.
	/// </summary>
	public static char LastChar(this string arg0)
	{
		bool flag = arg0.Length <= 0;
		char result;
		if (flag)
		{
			result = '\0';
		}
		else
		{
			result = arg0[arg0.Length - 1];
		}
		return result;
	}

	public static bool EqualsIgnoreCase(this string arg0, string arg1)
	{
		bool result;
		if (arg0 == null)
		{
			result = (arg1 == null);
		}
		else
		{
			// A length mismatch returns false before the OrdinalIgnoreCase comparison. Two nulls
			// count as equal.
			bool flag = arg1 == null || arg0.Length != arg1.Length;
			if (flag)
			{
				result = false;
			}
			else
			{
				result = arg0.Equals(arg1, StringComparison.OrdinalIgnoreCase);
			}
		}
		return result;
	}

	public static int ToIntOrDefault(this string arg0, int arg1 = 0)
	{
		// Parsing uses the invariant culture with integer style only, so group separators and
		// decimals fail. Null, overflow or bad text all return arg1.
		bool flag = !int.TryParse(arg0, NumberStyles.Integer, CultureInfo.InvariantCulture, out int num);
		int result;
		if (flag)
		{
			result = arg1;
		}
		else
		{
			result = num;
		}
		return result;
	}

	public static long ToLongOrDefault(this string arg0, long arg1 = 0L)
	{
		bool flag = arg0.IsNullOrEmpty();
		long result;
		if (flag)
		{
			result = arg1;
		}
		else
		{
			// Spaces and underscores are stripped first, so "1 000_000" parses as 1000000. Other
			// separators still fail.
			arg0 = arg0.Replace(" ", string.Empty).Replace("_", string.Empty);
			bool flag2 = long.TryParse(arg0, NumberStyles.Integer, CultureInfo.InvariantCulture, out long num);
			if (flag2)
			{
				result = num;
			}
			else
			{
				result = arg1;
			}
		}
		return result;
	}

	public static bool ToBoolOrDefault(this string arg0, bool arg1 = false)
	{
		bool flag = arg0.HasNoLength();
		bool result;
		if (flag)
		{
			result = arg1;
		}
		else
		{
			// Accepts "1", "0", True and False in any case. Anything else, including text with
			// surrounding spaces, returns arg1.
			bool flag2 = arg0 == "1" || arg0.EqualsIgnoreCase(bool.TrueString);
			if (flag2)
			{
				result = true;
			}
			else
			{
				bool flag3 = arg0 == "0" || arg0.EqualsIgnoreCase(bool.FalseString);
				if (flag3)
				{
					result = false;
				}
				else
				{
					result = arg1;
				}
			}
		}
		return result;
	}

	public static string FormatWith(this string arg0, params object[] arg1)
	{
		// A null or empty format returns empty without calling string.Format. Malformed
		// placeholders still throw FormatException.
		bool flag = arg0.HasNoLength();
		string result;
		if (flag)
		{
			result = string.Empty;
		}
		else
		{
			result = string.Format(arg0, arg1);
		}
		return result;
	}

	public static string FormatWith(this string arg0, object arg1)
	{
		bool flag = arg0.HasNoLength();
		string result;
		if (flag)
		{
			result = string.Empty;
		}
		else
		{
			result = string.Format(arg0, arg1);
		}
		return result;
	}

	public static string FormatWith(this string arg0, object arg1, object arg2)
	{
		bool flag = arg0.HasNoLength();
		string result;
		if (flag)
		{
			result = string.Empty;
		}
		else
		{
			result = string.Format(arg0, arg1, arg2);
		}
		return result;
	}

	public static string FormatWith(this string arg0, object arg1, object arg2, object arg3)
	{
		bool flag = arg0.HasNoLength();
		string result;
		if (flag)
		{
			result = string.Empty;
		}
		else
		{
			result = string.Format(arg0, arg1, arg2, arg3);
		}
		return result;
	}

	public static string[] SplitByChar(this string arg0, char arg1, StringSplitOptions arg2)
	{
		bool flag = arg0.HasNoLength();
		string[] result;
		if (flag)
		{
			// Null or empty input gives an empty array. With StringSplitOptions.None, string.Split
			// would return one empty element instead.
			result = Array.Empty<string>();
		}
		else
		{
			// The thread's one-element array is overwritten on every call, so no earlier separator
			// carries over.
			char[] singleChar = s_singleChar ?? (s_singleChar = new char[1]);
			singleChar[0] = arg1;
			result = arg0.Split(singleChar, arg2);
		}
		return result;
	}

	public static string[] SplitByString(this string arg0, string arg1, StringSplitOptions arg2)
	{
		bool flag = arg0.HasNoLength();
		string[] result;
		if (flag)
		{
			result = Array.Empty<string>();
		}
		else
		{
			string[] singleString = s_singleString ?? (s_singleString = new string[1]);
			singleString[0] = arg1;
			result = arg0.Split(singleString, arg2);
		}
		return result;
	}

	public static string[] SplitByStrings(this string arg0, string arg1, string arg2, StringSplitOptions arg3)
	{
		bool flag = arg0.HasNoLength();
		string[] result;
		if (flag)
		{
			result = Array.Empty<string>();
		}
		else
		{
			string[] doubleString = s_doubleString ?? (s_doubleString = new string[2]);
			// Both slots are rewritten on each call, so no separator from an earlier call lingers.
			doubleString[1] = arg2;
			doubleString[0] = arg1;
			result = arg0.Split(doubleString, arg3);
		}
		return result;
	}

	public static string[] SplitByStringWithLimit(this string arg0, string arg1, int arg2, StringSplitOptions arg3)
	{
		bool flag = arg0.HasNoLength();
		string[] result;
		if (flag)
		{
			result = Array.Empty<string>();
		}
		else
		{
			string[] singleString = s_singleString ?? (s_singleString = new string[1]);
			singleString[0] = arg1;
			result = arg0.Split(singleString, arg2, arg3);
		}
		return result;
	}

	/// <summary>
	/// Trims the char from both ends. Null or empty gives empty.
	/// </summary>
	public static string TrimChar(this string arg0, char arg1)
	{
		bool flag = arg0.HasNoLength();
		string result;
		if (flag)
		{
			result = string.Empty;
		}
		else
		{
			char[] singleChar = s_singleChar ?? (s_singleChar = new char[1]);
			singleChar[0] = arg1;
			result = arg0.Trim(singleChar);
		}
		return result;
	}
}
