using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;


internal static class MiscExtensions
{
	public static string ToShortString(Version arg0)
	{
		if (arg0 == (Version)null)
		{
			return string.Empty;
		}
		int num = 4;
		// An undefined component is -1 and is left out like a zero one.
		if (arg0.Revision <= 0)
		{
			num--;
			if (arg0.Build <= 0)
			{
				num--;
			}
		}
		return arg0.ToString(num);
	}

	/// <summary>
	/// Pads inputs with one or two dots with components from resource keys before parsing. Empty or
	/// unparsable input gives version 0.0.
	/// </summary>
	public static Version ParseVersion(string arg0)
	{
		if (arg0.HasValue())
		{
			int num = 0;
			foreach (char c in arg0)
			{
				if (c == '.')
				{
					num++;
				}
			}
			switch (num)
			{
				case 1:
					arg0 += ResourceLookup.GetString(1389);
					break;
				case 2:
					arg0 += ResourceLookup.GetString(1390);
					break;
			}
			try
			{
				return new Version(arg0);
			}
			catch (Exception loggerEx)
			{
				AppLog.LogError(loggerEx, ResourceLookup.GetString(1391));
			}
		}
		return new Version();
	}

	/// <summary>
	/// Stops at the first '\0' or at the array end, so a buffer with no terminator is taken whole.
	/// </summary>
	public static string ToStringFromNullTerminated(char[] arg0)
	{
		int num = 0;
		while (num < arg0.Length && arg0[num] != '\0')
		{
			num++;
		}
		return new string(arg0, 0, num);
	}

	/// <summary>
	/// Lists only non-empty version fields. Language comes last and gets no trailing newline.
	/// </summary>
	public static string DescribeFile(this FileVersionInfo arg0, string arg1)
	{
		StringBuilder stringBuilder = new StringBuilder(128);
		stringBuilder.AppendLine(arg0.FileName);
		if (arg1.HasValue())
		{
			stringBuilder.AppendLine("." + StringTable.Message070.FormatWith(arg1));
		}
		stringBuilder.AppendLine();
		if (arg0.InternalName.HasValue())
		{
			stringBuilder.Append(ResourceLookup.GetString(1392));
			stringBuilder.AppendLine(arg0.InternalName);
		}
		if (arg0.OriginalFilename.HasValue())
		{
			stringBuilder.Append(ResourceLookup.GetString(1393));
			stringBuilder.AppendLine(arg0.OriginalFilename);
		}
		if (arg0.FileVersion.HasValue())
		{
			stringBuilder.Append(ResourceLookup.GetString(1394));
			stringBuilder.AppendLine(arg0.FileVersion);
		}
		if (arg0.FileDescription.HasValue())
		{
			stringBuilder.Append(ResourceLookup.GetString(1395));
			stringBuilder.AppendLine(arg0.FileDescription);
		}
		if (arg0.ProductName.HasValue())
		{
			stringBuilder.Append(ResourceLookup.GetString(1396));
			stringBuilder.AppendLine(arg0.ProductName);
		}
		if (arg0.ProductVersion.HasValue())
		{
			stringBuilder.Append(ResourceLookup.GetString(1397));
			stringBuilder.AppendLine(arg0.ProductVersion);
		}
		if (arg0.Language.HasValue())
		{
			stringBuilder.Append(ResourceLookup.GetString(1398));
			stringBuilder.Append(arg0.Language);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Both parameters are typed object, so == compares references even for types that overload it.
	/// </summary>
	public static bool IsSameReference(this object arg0, object arg1)
	{
		return arg0 == arg1;
	}

	public static bool Contains<T>(this T[] arg0, T arg1)
	{
		return Array.IndexOf(arg0, arg1) >= 0;
	}

	public static int IndexOfItem<T>(this T[] arg0, T arg1)
	{
		return Array.IndexOf(arg0, arg1);
	}

	/// <summary>
	/// Copies the source DPI onto the new bitmap. A drawing failure is logged and leaves the bitmap
	/// undrawn. The caller owns and disposes the result.
	/// </summary>
	public static Bitmap Resize(this Image arg0, int arg1, int arg2)
	{
		Bitmap resized = new Bitmap(arg1, arg2);
		resized.SetResolution(arg0.HorizontalResolution, arg0.VerticalResolution);
		using (Graphics g = Graphics.FromImage(resized))
		{
			g.CompositingQuality = CompositingQuality.HighQuality;
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.SmoothingMode = SmoothingMode.HighQuality;
			g.DrawImageSafe(arg0, 0, 0, resized.Width, resized.Height);
		}
		return resized;
	}

	/// <summary>
	/// Assigns only when the position differs, so an equal position causes no seek.
	/// </summary>
	public static void SetPosition(this Stream arg0, long arg1)
	{
		bool flag = arg0.Position != arg1;
		if (flag)
		{
			arg0.Position = arg1;
		}
	}

	/// <summary>
	/// Returns null so that x = x.DisposeAndClear() disposes and resets in one statement.
	/// </summary>
	public static T DisposeAndClear<T>(this T arg0) where T : class, IDisposable
	{
		arg0?.Dispose();
		return default(T);
	}

	public static object GetSyncRoot(this System.Collections.ICollection arg0)
	{
		return arg0.SyncRoot;
	}

	/// <summary>
	/// A plain read followed by a write, not atomic like Interlocked.Exchange.
	/// </summary>
	public static T Exchange<T>(ref T arg0, T arg1) where T : class
	{
		T result = arg0;
		arg0 = arg1;
		return result;
	}
}
