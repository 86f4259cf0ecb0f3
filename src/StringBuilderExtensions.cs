/*
 * Adds string-like queries to StringBuilder, plus appenders that format, then add a newline, and
 * return the builder so calls can be chained.
 */
using System;
using System.Text;


internal static class StringBuilderExtensions
{
	/// <summary>
	/// A null builder gives false. A null or empty prefix gives true for any non-null builder.
	/// Characters are compared exactly, case included.
	/// </summary>
	public static bool StartsWith(this StringBuilder builder, string prefix)
	{
		if (builder == null)
		{
			return false;
		}
		if (prefix != null)
		{
			if (builder.Length < prefix.Length)
			{
				return false;
			}
			for (int i = 0; i < prefix.Length; i++)
			{
				if (builder[i] != prefix[i])
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Unused slots are passed as null, and {0} to {2} show null as empty text. A placeholder above
	/// {2} throws FormatException.
	/// </summary>
	public static StringBuilder AppendFormatLine(this StringBuilder builder, string format, object first, object second = null, object third = null)
	{
		builder.AppendFormat(format, first, second, third);
		builder.AppendLine();
		return builder;
	}

	public static StringBuilder AppendFormatLineWithProvider(this StringBuilder builder, IFormatProvider provider, string format, params object[] args)
	{
		builder.AppendFormat(provider, format, args);
		builder.AppendLine();
		return builder;
	}

	public static StringBuilder AppendFormatLineParams(this StringBuilder builder, string format, params object[] args)
	{
		builder.AppendFormat(format, args);
		builder.AppendLine();
		return builder;
	}

	/// <summary>
	/// An empty builder yields the NUL char instead of throwing.
	/// </summary>
	public static char LastChar(this StringBuilder builder)
	{
		char result;
		if (builder.Length == 0)
		{
			result = '\0';
		}
		else
		{
			result = builder[builder.Length - 1];
		}
		return result;
	}
}
