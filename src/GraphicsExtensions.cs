/*
 * Wraps GDI+ and TextRenderer drawing calls so that any exception is logged through AppLog with a
 * resource string and then swallowed, which lets paint code continue after one failed draw.
 * Nothing is returned, so callers cannot tell whether a draw succeeded. A null Graphics in the
 * other methods raises inside the try and is logged like any other failure.
 */
using System;
using System.Drawing;
using System.Windows.Forms;



public static class GraphicsExtensions
{
	public static void DrawIconSafe(this Graphics graphics, Icon icon, int x, int y)
	{
		try
		{
			graphics.DrawIcon(icon, x, y);
		}
		catch (Exception ex)
		{
			AppLog.LogError(ex, ResourceLookup.GetString(1381));
		}
	}

	public static void DrawImageSafe(this Graphics graphics, Image image, int x, int y, int width, int height)
	{
		try
		{
			graphics.DrawImage(image, x, y, width, height);
		}
		catch (Exception ex)
		{
			AppLog.LogError(ex, ResourceLookup.GetString(1382));
		}
	}

	public static void DrawImageInRectangle(this Graphics graphics, Image image, Rectangle rectangle)
	{
		try
		{
			// A null Graphics skips the draw without logging anything, unlike the sibling methods.
			graphics?.DrawImage(image, rectangle);
		}
		catch (Exception ex)
		{
			AppLog.LogError(ex, ResourceLookup.GetString(1382));
		}
	}

	public static void DrawImageAtPoint(this Graphics graphics, Image image, Point point)
	{
		try
		{
			graphics.DrawImage(image, point);
		}
		catch (Exception ex)
		{
			AppLog.LogError(ex, ResourceLookup.GetString(1382));
		}
	}

	public static void DrawLineSafe(this Graphics graphics, Pen pen, int x1, int y1, int x2, int y2)
	{
		try
		{
			graphics.DrawLine(pen, x1, y1, x2, y2);
		}
		catch (Exception ex)
		{
			AppLog.LogError(ex, ResourceLookup.GetString(1383));
		}
	}

	public static void FillRectangleSafe(this Graphics graphics, Brush brush, Rectangle rectangle)
	{
		try
		{
			graphics.FillRectangle(brush, rectangle);
		}
		catch (Exception ex)
		{
			AppLog.LogError(ex, ResourceLookup.GetString(1384));
		}
	}

	public static void DrawRectangleSafe(this Graphics graphics, Pen pen, Rectangle rectangle)
	{
		try
		{
			graphics.DrawRectangle(pen, rectangle);
		}
		catch (Exception ex)
		{
			AppLog.LogError(ex, ResourceLookup.GetString(1385));
		}
	}

	/// <summary>
	/// Accepts any IDeviceContext, not only Graphics, and renders the text through TextRenderer
	/// rather than Graphics.DrawString.
	/// </summary>
	public static void DrawTextSafe(this IDeviceContext deviceContext, string text, Font font, Rectangle bounds, Color foreColor, TextFormatFlags flags)
	{
		try
		{
			TextRenderer.DrawText(deviceContext, text, font, bounds, foreColor, flags);
		}
		catch (Exception ex)
		{
			AppLog.LogError(ex, ResourceLookup.GetString(1386));
		}
	}

	/// <summary>
	/// A null points array throws inside the try, and the exception is logged here.
	/// </summary>
	public static void DrawLinesSafe(this Graphics graphics, Pen pen, Point[] points)
	{
		try
		{
			graphics.DrawLines(pen, points);
		}
		catch (Exception ex)
		{
			AppLog.LogError(ex, ResourceLookup.GetString(1387));
		}
	}
}
