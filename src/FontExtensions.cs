/*
 * Derives a font with another style or size. On failure it logs the error and returns the original
 * font.
 */
using System;
using System.Drawing;


internal static class FontExtensions
{
	public static Font WithStyle(this Font font, FontStyle style)
	{
		try
		{
			return new Font(font, style);
		}
		catch (Exception ex)
		{
			AppLog.LogError(ex, ResourceLookup.GetString(1379));
		}
		return font;
	}

	public static Font WithSize(this Font font, float size)
	{
		try
		{
			// Only the family carries over, so the new font has the regular style and point units
			// whatever the original used.
			return new Font(font.FontFamily, size);
		}
		catch (Exception ex)
		{
			AppLog.LogError(ex, ResourceLookup.GetString(1380));
		}
		return font;
	}
}
