/*
 * Unrelated helpers: shortening and padding version text, reading strings from NUL-terminated
 * buffers, summarising file version info, resizing images, and small wrappers for streams,
 * disposal and swapping references. They share no state. ParseVersion logs unparsable text instead
 * of throwing, and Resize draws through DrawImageSafe, which logs a failed draw.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;


internal static class MiscExtensions
{
	public static string ToShortString(Version version)
	{
		if (version == null)
		{
			return string.Empty;
		}
		int fieldCount = 4;
		// An undefined component is -1 and is left out like a zero one.
		if (version.Revision <= 0)
		{
			fieldCount--;
			if (version.Build <= 0)
			{
				fieldCount--;
			}
		}
		return version.ToString(fieldCount);
	}

	/// <summary>
	/// Text with one or two dots is padded with a resource string before parsing; other dot counts
	/// are parsed as given. Null or empty text gives new Version(), which is 0.0, and so does
	/// unparsable text after it is logged.
	/// </summary>
	public static Version ParseVersion(string text)
	{
		if (text.HasValue())
		{
			int dotCount = 0;
			foreach (char c in text)
			{
				if (c == '.')
				{
					dotCount++;
				}
			}
			switch (dotCount)
			{
				case 1:
					text += ResourceLookup.GetString(1389);
					break;
				case 2:
					text += ResourceLookup.GetString(1390);
					break;
			}
			try
			{
				return new Version(text);
			}
			catch (Exception ex)
			{
				AppLog.LogError(ex, ResourceLookup.GetString(1391));
			}
		}
		return new Version();
	}

	/// <summary>
	/// Stops at the first NUL or at the array end, so a buffer with no NUL becomes a string of all
	/// its chars. A null array throws.
	/// </summary>
	public static string ToStringFromNullTerminated(char[] chars)
	{
		int length = 0;
		while (length < chars.Length && chars[length] != '\0')
		{
			length++;
		}
		return new string(chars, 0, length);
	}

	/// <summary>
	/// Writes the file name, an optional detail line, a blank line, and then each non-empty version
	/// field after its resource label. The Language line gets no trailing newline.
	/// </summary>
	public static string DescribeFile(this FileVersionInfo info, string detail)
	{
		StringBuilder stringBuilder = new StringBuilder(128);
		stringBuilder.AppendLine(info.FileName);
		if (detail.HasValue())
		{
			stringBuilder.AppendLine("." + StringTable.Message070.FormatWith(detail));
		}
		stringBuilder.AppendLine();
		if (info.InternalName.HasValue())
		{
			stringBuilder.Append(ResourceLookup.GetString(1392));
			stringBuilder.AppendLine(info.InternalName);
		}
		if (info.OriginalFilename.HasValue())
		{
			stringBuilder.Append(ResourceLookup.GetString(1393));
			stringBuilder.AppendLine(info.OriginalFilename);
		}
		if (info.FileVersion.HasValue())
		{
			stringBuilder.Append(ResourceLookup.GetString(1394));
			stringBuilder.AppendLine(info.FileVersion);
		}
		if (info.FileDescription.HasValue())
		{
			stringBuilder.Append(ResourceLookup.GetString(1395));
			stringBuilder.AppendLine(info.FileDescription);
		}
		if (info.ProductName.HasValue())
		{
			stringBuilder.Append(ResourceLookup.GetString(1396));
			stringBuilder.AppendLine(info.ProductName);
		}
		if (info.ProductVersion.HasValue())
		{
			stringBuilder.Append(ResourceLookup.GetString(1397));
			stringBuilder.AppendLine(info.ProductVersion);
		}
		if (info.Language.HasValue())
		{
			stringBuilder.Append(ResourceLookup.GetString(1398));
			stringBuilder.Append(info.Language);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Both operands are typed object, so this is a reference comparison even for strings. Two
	/// separately boxed values never match.
	/// </summary>
	public static bool IsSameReference(this object first, object second)
	{
		return first == second;
	}

	public static bool Contains<T>(this T[] array, T item)
	{
		return Array.IndexOf(array, item) >= 0;
	}

	public static int IndexOfItem<T>(this T[] array, T item)
	{
		return Array.IndexOf(array, item);
	}

	/// <summary>
	/// Copies the source DPI, then stretches the image to width by height without keeping the
	/// aspect ratio. If the draw fails, the empty bitmap is still returned, and the caller owns it.
	/// </summary>
	public static Bitmap Resize(this Image image, int width, int height)
	{
		Bitmap resized = new Bitmap(width, height);
		resized.SetResolution(image.HorizontalResolution, image.VerticalResolution);
		using (Graphics g = Graphics.FromImage(resized))
		{
			g.CompositingQuality = CompositingQuality.HighQuality;
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.SmoothingMode = SmoothingMode.HighQuality;
			g.DrawImageSafe(image, 0, 0, resized.Width, resized.Height);
		}
		return resized;
	}

	public static void SetPosition(this Stream stream, long position)
	{
		if (stream.Position != position)
		{
			stream.Position = position;
		}
	}

	/// <summary>
	/// Always returns null, so one call can dispose a field and clear it: field =
	/// field.DisposeAndClear(). A null value is simply skipped.
	/// </summary>
	public static T DisposeAndClear<T>(this T value) where T : class, IDisposable
	{
		value?.Dispose();
		return default(T);
	}

	public static object GetSyncRoot(this System.Collections.ICollection collection)
	{
		return collection.SyncRoot;
	}

	/// <summary>
	/// A plain read followed by a write, with no lock or Interlocked call. It returns the old
	/// reference after storing the new one.
	/// </summary>
	public static T Exchange<T>(ref T location, T value) where T : class
	{
		T result = location;
		location = value;
		return result;
	}
}
