using System;
using System.Drawing;


internal static class FontExtensions
{
	/// <summary>
	/// A failed Font construction is logged and the input font is returned unchanged, so no
	/// exception reaches the caller.
	/// </summary>
	public static Font WithStyle(this Font arg0, FontStyle arg1)
	{
		try
		{
			return new Font(arg0, arg1);
		}
		catch (Exception loggerEx)
		{
			AppLog.LogError(loggerEx, ResourceLookup.GetString(1379));
		}
		return arg0;
	}

	/// <summary>
	/// Keeps only the family, so style and unit take the Font constructor defaults. On failure the
	/// input font comes back.
	/// </summary>
	public static Font WithSize(this Font arg0, float arg1)
	{
		try
		{
			return new Font(arg0.FontFamily, arg1);
		}
		catch (Exception loggerEx)
		{
			AppLog.LogError(loggerEx, ResourceLookup.GetString(1380));
		}
		return arg0;
	}
}
