/*
 * Null-tolerant string helpers: emptiness tests, parsing with fallback values, ordinal
 * case-insensitive matching, formatting that turns a null or empty format into empty text, and
 * splitting or trimming on one or two separators. The split and trim methods reuse small
 * per-thread separator arrays instead of allocating a new one on each call. Because the fields are
 * ThreadStatic, each thread lazily creates its own arrays, and each method fills the slots just
 * before the framework call reads them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;


internal static class StringExtensions
{
	/// <summary>
	/// Shared by SplitByChar and TrimChar. Each call overwrites slot 0 first, so contents left from
	/// an earlier call never matter.
	/// </summary>
	[ThreadStatic]
	private static char[] s_singleChar;

	/// <summary>
	/// Shared by SplitByString and SplitByStringWithLimit in the same way.
	/// </summary>
	[ThreadStatic]
	private static string[] s_singleString;

	[ThreadStatic]
	private static string[] s_doubleString;

	public static bool IsNullOrEmpty([ValueFlag(false)] this string text)
	{
		return text == null || text.Length == 0;
	}

	/// <summary>
	/// Same test as IsNullOrEmpty. Both are true for null and for an empty string, but false for
	/// whitespace.
	/// </summary>
	public static bool HasNoLength([ValueFlag(false)] this string text)
	{
		return text == null || text.Length == 0;
	}

	public static bool HasValue([ValueFlag(true)] this string text)
	{
		return !IsNullOrEmpty(text);
	}

	public static bool IsNullOrWhiteSpace([ValueFlag(false)] this string text)
	{
		return string.IsNullOrWhiteSpace(text);
	}

	public static string OrEmpty(this string text)
	{
		return text ?? string.Empty;
	}

	/// <summary>
	/// Null gives empty. Concatenating with string.Empty also turns a null ToString result into
	/// empty text.
	/// </summary>
	public static string ToStringOrEmpty(this object value)
	{
		return string.Empty + value?.ToString();
	}

	/// <summary>
	/// Has the same body as ToStringOrEmpty.
	/// </summary>
	public static string ToStringSafe(this object value)
	{
		return string.Empty + value?.ToString();
	}

	public static string TrimOrEmpty(this string text)
	{
		return (text ?? string.Empty).Trim();
	}

	/// <summary>
	/// Null elements are joined as empty text. The default separator is a comma with no space.
	/// </summary>
	public static string JoinWith(this string[] values, string separator = ",")
	{
		return string.Join(separator, values);
	}

	public static string JoinWith(this IEnumerable<string> values, string separator)
	{
		return string.Join(separator, values);
	}

	/// <summary>
	/// Uses ordinal, culture-independent matching. A null text or value throws.
	/// </summary>
	public static bool ContainsIgnoreCase(this string text, string value)
	{
		return text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
	}

	/// <summary>
	/// An empty string yields the NUL char; a null text throws.
	/// </summary>
	public static char LastChar(this string text)
	{
		char result;
		if (text.Length <= 0)
		{
			result = '\0';
		}
		else
		{
			result = text[text.Length - 1];
		}
		return result;
	}

	/// <summary>
	/// Two nulls are equal, and a null never equals a non-null string. A length mismatch returns
	/// false before the ordinal comparison runs.
	/// </summary>
	public static bool EqualsIgnoreCase(this string text, string other)
	{
		bool result;
		if (text == null)
		{
			result = (other == null);
		}
		else
		{
			if (other == null || text.Length != other.Length)
			{
				result = false;
			}
			else
			{
				result = text.Equals(other, StringComparison.OrdinalIgnoreCase);
			}
		}
		return result;
	}

	public static int ToIntOrDefault(this string text, int defaultValue = 0)
	{
		// Parsing uses the invariant culture with integer style only, so group separators and
		// decimals fail. Null, overflow or bad text all return defaultValue.
		int result;
		if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
		{
			result = defaultValue;
		}
		else
		{
			result = value;
		}
		return result;
	}

	/// <summary>
	/// Spaces and underscores are stripped first, so "1 000" and "1_000" both parse as 1000. A
	/// leading sign is allowed. Overflow or any other text returns defaultValue.
	/// </summary>
	public static long ToLongOrDefault(this string text, long defaultValue = 0L)
	{
		long result;
		if (text.IsNullOrEmpty())
		{
			result = defaultValue;
		}
		else
		{
			text = text.Replace(" ", string.Empty).Replace("_", string.Empty);
			if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long value))
			{
				result = value;
			}
			else
			{
				result = defaultValue;
			}
		}
		return result;
	}

	public static bool ToBoolOrDefault(this string text, bool defaultValue = false)
	{
		bool result;
		if (text.HasNoLength())
		{
			result = defaultValue;
		}
		else
		{
			// Accepts "1", "0", True and False in any case. Anything else, including text with
			// surrounding spaces, returns defaultValue.
			if (text == "1" || text.EqualsIgnoreCase(bool.TrueString))
			{
				result = true;
			}
			else
			{
				if (text == "0" || text.EqualsIgnoreCase(bool.FalseString))
				{
					result = false;
				}
				else
				{
					result = defaultValue;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// A null or empty format returns empty text without formatting. Otherwise the string.Format
	/// rules apply, so a placeholder beyond the arguments throws FormatException.
	/// </summary>
	public static string FormatWith(this string format, params object[] args)
	{
		string result;
		if (format.HasNoLength())
		{
			result = string.Empty;
		}
		else
		{
			result = string.Format(format, args);
		}
		return result;
	}

	/// <summary>
	/// Follows the same empty-format rule as the params overload, and these fixed-arity forms pass
	/// arguments without building an array.
	/// </summary>
	public static string FormatWith(this string format, object value)
	{
		string result;
		if (format.HasNoLength())
		{
			result = string.Empty;
		}
		else
		{
			result = string.Format(format, value);
		}
		return result;
	}

	public static string FormatWith(this string format, object first, object second)
	{
		string result;
		if (format.HasNoLength())
		{
			result = string.Empty;
		}
		else
		{
			result = string.Format(format, first, second);
		}
		return result;
	}

	public static string FormatWith(this string format, object first, object second, object third)
	{
		string result;
		if (format.HasNoLength())
		{
			result = string.Empty;
		}
		else
		{
			result = string.Format(format, first, second, third);
		}
		return result;
	}

	/// <summary>
	/// Null or empty text gives an empty array whatever the options, whereas string.Split on empty
	/// text would give one empty element.
	/// </summary>
	public static string[] SplitByChar(this string text, char separator, StringSplitOptions options)
	{
		string[] result;
		if (text.HasNoLength())
		{
			result = Array.Empty<string>();
		}
		else
		{
			char[] singleChar = s_singleChar ?? (s_singleChar = new char[1]);
			singleChar[0] = separator;
			result = text.Split(singleChar, options);
		}
		return result;
	}

	public static string[] SplitByString(this string text, string separator, StringSplitOptions options)
	{
		string[] result;
		if (text.HasNoLength())
		{
			result = Array.Empty<string>();
		}
		else
		{
			string[] singleString = s_singleString ?? (s_singleString = new string[1]);
			singleString[0] = separator;
			result = text.Split(singleString, options);
		}
		return result;
	}

	/// <summary>
	/// Either separator ends a part. Both slots are written on every call, so no separator from an
	/// earlier call lingers.
	/// </summary>
	public static string[] SplitByStrings(this string text, string firstSeparator, string secondSeparator, StringSplitOptions options)
	{
		string[] result;
		if (text.HasNoLength())
		{
			result = Array.Empty<string>();
		}
		else
		{
			string[] doubleString = s_doubleString ?? (s_doubleString = new string[2]);
			doubleString[1] = secondSeparator;
			doubleString[0] = firstSeparator;
			result = text.Split(doubleString, options);
		}
		return result;
	}

	/// <summary>
	/// maxCount caps the number of parts, and the last part keeps the unsplit rest: "a,b,c" with
	/// "," and 2 gives "a" and "b,c". Zero gives an empty array, and a negative value throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public static string[] SplitByStringWithLimit(this string text, string separator, int maxCount, StringSplitOptions options)
	{
		string[] result;
		if (text.HasNoLength())
		{
			result = Array.Empty<string>();
		}
		else
		{
			string[] singleString = s_singleString ?? (s_singleString = new string[1]);
			singleString[0] = separator;
			result = text.Split(singleString, maxCount, options);
		}
		return result;
	}

	/// <summary>
	/// Removes the char from both ends only. Null or empty text gives empty.
	/// </summary>
	public static string TrimChar(this string text, char trimChar)
	{
		string result;
		if (text.HasNoLength())
		{
			result = string.Empty;
		}
		else
		{
			char[] singleChar = s_singleChar ?? (s_singleChar = new char[1]);
			singleChar[0] = trimChar;
			result = text.Trim(singleChar);
		}
		return result;
	}
}
