using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;

/// <summary>
/// Icons are cached by icon index. Callers with the same index get the same Icon object, so
/// disposing it affects every holder.
/// </summary>
internal static class IconExtractor
{
	private static Icon fallbackIcon;

	private static readonly object syncRoot;

	private static readonly ConcurrentDictionary<int, Icon> iconCache;

	static IconExtractor()
	{
		IconExtractor.syncRoot = new object();
		IconExtractor.iconCache = new ConcurrentDictionary<int, Icon>();
	}

	private static Icon GetFallbackIcon()
	{
		Icon result;
		if(IconExtractor.fallbackIcon != null)
		{
			result = IconExtractor.fallbackIcon;
		}
		else
		{
			// While this thread builds the fallback, the temp folder's own failed query has no
			// fallback to fall back on.
			if(Monitor.IsEntered(IconExtractor.syncRoot))
				return null;

			// The check is repeated inside the lock so only one thread builds the fallback icon.
			lock(IconExtractor.syncRoot)
			{
				if(IconExtractor.fallbackIcon != null)
				{
					result = IconExtractor.fallbackIcon;
				}
				else
				{
					try
					{
						// The fallback is the icon of a fresh, empty temp folder. The folder is
						// deleted afterwards, and the icon is kept even if the delete throws.
						FilePath tempDirectory = FilePath.GetTempDirectory();
						FilePath path = tempDirectory.Combine(Guid.NewGuid().ToString());
						System.IO.Directory.CreateDirectory(FilePath.ToText(path));
						IconExtractor.fallbackIcon = IconExtractor.LoadIcon(FilePath.ToText(path), out var _, false);
						System.IO.Directory.Delete(FilePath.ToText(path));
						result = IconExtractor.fallbackIcon;
					}
					catch
					{
					}
					// Any failure leaves fallbackIcon null. The result is then null, and the next
					// call tries again.
					result = IconExtractor.fallbackIcon;
				}
			}
		}
		return result;
	}

	public static Icon GetFileIcon(string filePath, out int iconIndex)
	{
		ArchiveReader.ShellFileInfo info = default;
		Icon result;
		try
		{
			ArchiveReader.GetShellFileInfo(filePath, 0u, ref info, 1297u);
			iconIndex = info.IconIndex;
			// The clone is taken before the finally block passes the handle to DestroyIcon, so the
			// returned icon does not depend on it.
			result = (Icon)Icon.FromHandle(info.IconHandle).Clone();
		}
		finally
		{
			ArchiveReader.DestroyIcon(info.IconHandle);
		}
		return result;
	}

	public static Icon GetIcon(string filePath, bool uncached = false)
	{
		return IconExtractor.LoadIcon(filePath, out _, uncached);
	}

	public static Icon LoadIcon(string filePath, out int iconIndex, bool uncached = false)
	{
		IconExtractor.IconContext context = new IconExtractor.IconContext();
		context.iconInfo = default;
		Icon result;
		// On a zero result the index is 0 and the fallback icon is returned. It is kept apart from
		// the cache, so slot 0 stays free for a real icon, and a missing fallback is tried again.
		if(ArchiveReader.GetShellFileInfo(filePath, 0u, ref context.iconInfo, 257u) == IntPtr.Zero)
		{
			iconIndex = 0;
			result = IconExtractor.GetFallbackIcon();
			return result;
		}

		try
		{
			iconIndex = context.iconInfo.IconIndex;
			// On major version 6 and later, when IsMountPoint accepts the path, the index is negated so it
			// gets its own slot: 5 becomes -5.
			if(Environment.OSVersion.Version.Major >= 6)
				if(ArchiveReader.IsMountPoint(filePath))
					iconIndex = -iconIndex;

			// Returns a fresh clone and leaves the cache untouched. The finally block still runs.
			if(uncached)
				return (Icon.FromHandle(context.iconInfo.IconHandle).Clone() as Icon);

			// GetOrAdd may run the factory more than once under contention. Only one result is
			// stored and returned to everyone.
			result = IconExtractor.iconCache.GetOrAdd(iconIndex, context.CreateIcon);
		}
		finally
		{
			ArchiveReader.DestroyIcon(context.iconInfo.IconHandle);
		}

		return result;
	}

	private sealed class IconContext
	{
		/// <summary>
		/// Kept as a field so the method group passed to GetOrAdd can read what the ref call filled
		/// in.
		/// </summary>
		public ArchiveReader.ShellFileInfo iconInfo;

		public IconContext()
		{
		}

		internal Icon CreateIcon(int iconIndex) 
		{
			// Returns null when no handle was obtained.
			if(this.iconInfo.IconHandle == IntPtr.Zero)
				return null;

			return (Icon.FromHandle(this.iconInfo.IconHandle).Clone() as Icon);
		}
	}
}
