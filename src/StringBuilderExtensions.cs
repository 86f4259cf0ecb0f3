using System;
using System.Text;


internal static class StringBuilderExtensions
{
	/// <summary>
	/// A null builder gives false. A null or empty prefix gives true. The comparison is ordinal,
	/// char by char.
	/// </summary>
	public static bool StartsWith(this StringBuilder arg0, string arg1)
	{
		if (arg0 == null)
		{
			return false;
		}
		if (arg1 != null)
		{
			if (arg0.Length < arg1.Length)
			{
				return false;
			}
			for (int num = 0; num < arg1.Length; num++)
			{
				if (arg0[num] != arg1[num])
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Trailing arguments that are not supplied are passed as null, and placeholders that refer to
	/// them print empty.
	/// </summary>
	public static StringBuilder AppendFormatLine(this StringBuilder arg0, string arg1, object arg2, object arg3 = null, object arg4 = null)
	{
		arg0.AppendFormat(arg1, arg2, arg3, arg4);
		arg0.AppendLine();
		return arg0;
	}

	public static StringBuilder AppendFormatLineWithProvider(this StringBuilder arg0, IFormatProvider arg1, string arg2, params object[] arg3)
	{
		arg0.AppendFormat(arg1, arg2, arg3);
		arg0.AppendLine();
		return arg0;
	}

	public static StringBuilder AppendFormatLineParams(this StringBuilder arg0, string arg1, params object[] arg2)
	{
		arg0.AppendFormat(arg1, arg2);
		arg0.AppendLine();
		return arg0;
	}

	/// <summary>
	/// Returns '\0' for an empty builder instead of throwing.
	/// </summary>
	public static char LastChar(this StringBuilder arg0)
	{
		bool flag = arg0.Length == 0;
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
}
