using System;
using System.Drawing;
using System.Windows.Forms;



/// <summary>
/// Each wrapper catches and logs any drawing exception instead of rethrowing, so one failing call
/// cannot abort the paint pass. Nothing is drawn for that call.
/// </summary>
public static class GraphicsExtensions
{
	public static void DrawIconSafe(this Graphics arg0, Icon arg1, int arg2, int arg3)
	{
		try
		{
			arg0.DrawIcon(arg1, arg2, arg3);
		}
		catch (Exception loggerEx)
		{
			AppLog.LogError(loggerEx, ResourceLookup.GetString(1381));
		}
	}

	public static void DrawImageSafe(this Graphics arg0, Image arg1, int arg2, int arg3, int arg4, int arg5)
	{
		try
		{
			arg0.DrawImage(arg1, arg2, arg3, arg4, arg5);
		}
		catch (Exception loggerEx)
		{
			AppLog.LogError(loggerEx, ResourceLookup.GetString(1382));
		}
	}

	public static void DrawImageInRectangle(this Graphics arg0, Image arg1, Rectangle arg2)
	{
		try
		{
			// The null-conditional skips drawing for a null Graphics without logging. The other
			// wrappers would catch and log a NullReferenceException instead.
			arg0?.DrawImage(arg1, arg2);
		}
		catch (Exception loggerEx)
		{
			// Shares message key 1382 with the other image overloads, so the log entry alone does
			// not tell which overload failed.
			AppLog.LogError(loggerEx, ResourceLookup.GetString(1382));
		}
	}

	public static void DrawImageAtPoint(this Graphics arg0, Image arg1, Point arg2)
	{
		try
		{
			arg0.DrawImage(arg1, arg2);
		}
		catch (Exception loggerEx)
		{
			AppLog.LogError(loggerEx, ResourceLookup.GetString(1382));
		}
	}

	public static void DrawLineSafe(this Graphics arg0, Pen arg1, int arg2, int arg3, int arg4, int arg5)
	{
		try
		{
			arg0.DrawLine(arg1, arg2, arg3, arg4, arg5);
		}
		catch (Exception loggerEx)
		{
			AppLog.LogError(loggerEx, ResourceLookup.GetString(1383));
		}
	}

	public static void FillRectangleSafe(this Graphics arg0, Brush arg1, Rectangle arg2)
	{
		try
		{
			arg0.FillRectangle(arg1, arg2);
		}
		catch (Exception loggerEx)
		{
			AppLog.LogError(loggerEx, ResourceLookup.GetString(1384));
		}
	}

	public static void DrawRectangleSafe(this Graphics arg0, Pen arg1, Rectangle arg2)
	{
		try
		{
			arg0.DrawRectangle(arg1, arg2);
		}
		catch (Exception loggerEx)
		{
			AppLog.LogError(loggerEx, ResourceLookup.GetString(1385));
		}
	}

	/// <summary>
	/// Takes IDeviceContext, so any device context that TextRenderer accepts works here, not only
	/// Graphics.
	/// </summary>
	public static void DrawTextSafe(this IDeviceContext arg0, string arg1, Font arg2, Rectangle arg3, Color arg4, TextFormatFlags arg5)
	{
		try
		{
			TextRenderer.DrawText(arg0, arg1, arg2, arg3, arg4, arg5);
		}
		catch (Exception loggerEx)
		{
			AppLog.LogError(loggerEx, ResourceLookup.GetString(1386));
		}
	}

	public static void DrawLinesSafe(this Graphics arg0, Pen arg1, Point[] arg2)
	{
		try
		{
			arg0.DrawLines(arg1, arg2);
		}
		catch (Exception loggerEx)
		{
			AppLog.LogError(loggerEx, ResourceLookup.GetString(1387));
		}
	}
}
