using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32.SafeHandles;
using Mono.Unix;
using Mono.Unix.Native;

/// <summary>
/// The program's native-call class (the name is not about archives). On Windows these were Win32
/// calls; here each member does the same job with POSIX calls through Mono.Posix. Failing calls
/// leave errno where <see cref="Marshal.GetLastWin32Error"/> finds it, and <see cref="GetErrorText"/> turns
/// it into text. This machine's file systems have no transparent compression, so
/// <see cref="SetCompression"/> always reports failure (a stand-in).
/// </summary>
internal static class ArchiveReader
{
    /// <summary>
    /// Win32 FILE_ATTRIBUTE_* values.
    /// </summary>
    [Flags]
    public enum AttributeFlags
    {
        ReadOnly = 0x1,
        Hidden = 0x2,
        System = 0x4,
        Directory = 0x10,
        Archive = 0x20,
        Device = 0x40,
        Normal = 0x80,
        Temporary = 0x100,
        SparseFile = 0x200,
        ReparsePoint = 0x400,
        Compressed = 0x800,
        Offline = 0x1000,
        NotContentIndexed = 0x2000,
        Encrypted = 0x4000,
        IntegrityStream = 0x8000,
        Virtual = 0x10000,
        NoScrubData = 0x20000,
        RecallOnOpen = 0x40000,
        Pinned = 0x80000,
        Unpinned = 0x100000,
        RecallOnDataAccess = 0x400000
    }

    /// <summary>
    /// The shell's answer for one path: an icon handle and the icon's index.
    /// </summary>
    public struct ShellFileInfo
    {
        public IntPtr IconHandle;

        public int IconIndex;
    }

    /// <summary>
    /// The 64-bit file index of BY_HANDLE_FILE_INFORMATION, in two halves.
    /// </summary>
    public struct ByHandleFileInformation
    {
        public uint FileIndexLow;

        public uint FileIndexHigh;
    }

    /// <summary>
    /// Why the move progress callback runs (CALLBACK_REASON).
    /// </summary>
    public enum MoveProgressReason : uint
    {
        ChunkFinished = 0
    }

    /// <summary>
    /// What the move progress callback asks for (PROGRESS_*).
    /// </summary>
    public enum MoveProgressResult : uint
    {
        Continue = 0,
        Cancel = 1
    }

    /// <summary>
    /// Move options (MOVEFILE_*).
    /// </summary>
    [Flags]
    public enum MoveOptions : uint
    {
        CopyAllowed = 2
    }

    /// <summary>
    /// Progress callback of a move (LPPROGRESS_ROUTINE).
    /// </summary>
    public delegate MoveProgressResult MoveProgressCallback(long totalSize, long transferred, long streamSize, long streamTransferred, uint streamNumber, MoveProgressReason reason, IntPtr sourceHandle, IntPtr destinationHandle, IntPtr data);

    public static class NativeMethods
    {
        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string fileName, int flags);

        public static bool QueryPerformanceCounter(out long count)
        {
            count = Stopwatch.GetTimestamp();
            return true;
        }

        public static bool QueryPerformanceFrequency(out long frequency)
        {
            frequency = Stopwatch.Frequency;
            return true;
        }

        /// <summary>
        /// Loads a native library by name (dlopen); IntPtr.Zero when it cannot be loaded.
        /// </summary>
        public static IntPtr LoadLibrary(string fileName) => dlopen(fileName, 2);

        /// <summary>
        /// Linux timers already have high resolution and there is no process-wide period to set,
        /// so nothing is changed and false says there is nothing to restore.
        /// </summary>
        public static bool SetTimerPeriod(uint period, out uint previousPeriod)
        {
            previousPeriod = 0;
            return false;
        }
    }

    private static readonly ConcurrentDictionary<IntPtr, Icon> IssuedIcons = new ConcurrentDictionary<IntPtr, Icon>();

    private static readonly ConcurrentDictionary<bool, Icon> KindIcons = new ConcurrentDictionary<bool, Icon>();

    /// <summary>
    /// Windows needed process-wide set-up here; Linux has no error mode or privileges to switch.
    /// </summary>
    public static void Initialize()
    {
    }

    public static bool IsAdministrator() => Syscall.geteuid() == 0;

    /// <summary>
    /// Opens a file or URL with the desktop's default application.
    /// </summary>
    public static void Open(string path)
    {
        Process.Start(new ProcessStartInfo("xdg-open", "\"" + path.Replace("\"", "\\\"") + "\"") { UseShellExecute = false });
    }

    /// <summary>
    /// Warms the file system's cache for one folder by listing it, and with
    /// <paramref name="readAttributes"/> by reading each entry's status too.
    /// </summary>
    public static void Prefetch(string directory, bool readAttributes)
    {
        foreach (string entry in Directory.EnumerateFileSystemEntries(directory))
        {
            if (readAttributes)
            {
                Syscall.lstat(entry, out _);
            }
        }
    }

    /// <summary>
    /// The data streams of a file: "" for the file's own data, then ":name" for each stream kept
    /// beside it as the file "file:name" (see <see cref="FileAttributeHelper.WriteStream"/>).
    /// Appending an entry to the file's path gives the path to open.
    /// </summary>
    public static IList<string> GetEntryNames(string path)
    {
        string directory = Path.GetDirectoryName(Path.GetFullPath(path));
        string prefix = Path.GetFileName(path) + ":";
        List<string> names = new List<string> { string.Empty };
        names.AddRange(Directory.EnumerateFiles(directory, prefix + "*").Select(Path.GetFileName).Where(name => name.StartsWith(prefix, StringComparison.Ordinal)).Select(name => name.Substring(prefix.Length - 1)));
        return names;
    }

    /// <summary>
    /// The attributes of a file or folder; a symbolic link shows ReparsePoint. Without
    /// <paramref name="throwOnError"/> a missing path gives 0.
    /// </summary>
    public static FileAttributes GetAttributes(string path, bool throwOnError)
    {
        try
        {
            return File.GetAttributes(path);
        }
        catch (Exception) when (!throwOnError)
        {
            return 0;
        }
    }

    /// <summary>
    /// The path with every symbolic link resolved, or null when it cannot be resolved.
    /// </summary>
    public static string GetFinalPathName(string path)
    {
        try
        {
            return UnixPath.GetCompleteRealPath(Path.GetFullPath(path));
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// The target text stored in a symbolic link, or null when the path is not a link.
    /// </summary>
    public static string GetLinkTarget(string path) => UnixPath.TryReadLink(path);

    /// <summary>
    /// Drive letters mapped to other paths (subst drives). Linux has none.
    /// </summary>
    public static List<(string, string)> GetDosDeviceMappings() => new List<(string, string)>();

    /// <summary>
    /// The number of hard links of a file, counting the link itself when
    /// <paramref name="isSymbolicLink"/>; -1 when the file cannot be read.
    /// </summary>
    public static int GetHardLinkCount(string path, bool isSymbolicLink)
    {
        Stat status;
        int result = isSymbolicLink ? Syscall.lstat(path, out status) : Syscall.stat(path, out status);
        return result == 0 ? (int)status.st_nlink : -1;
    }

    /// <summary>
    /// Opens a file for reading its status and returns the handle, which the caller disposes.
    /// Linux cannot open a symbolic link itself for reading, so <paramref name="openLink"/> still
    /// opens the link's target.
    /// </summary>
    public static SafeFileHandle OpenWithFlags(string path, bool openLink)
    {
        FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        // The handle now belongs to the caller, so the stream must not close it when collected.
        GC.SuppressFinalize(stream);
        return stream.SafeFileHandle;
    }

    /// <summary>
    /// Paths have no short (8.3) form here.
    /// </summary>
    public static string GetShortPathName(string path) => path;

    /// <summary>
    /// Makes <paramref name="newPath"/> a hard link to <paramref name="existingPath"/>.
    /// </summary>
    public static bool CreateHardLink(string newPath, string existingPath, IntPtr securityAttributes) => Syscall.link(existingPath, newPath) == 0;

    /// <summary>
    /// Makes <paramref name="linkPath"/> a symbolic link to <paramref name="targetPath"/>.
    /// </summary>
    public static bool CreateSymbolicLink(string linkPath, string targetPath, bool isFile) => Syscall.symlink(targetPath, linkPath) == 0;

    /// <summary>
    /// True when a file, folder or link (even a broken one) is at the path.
    /// </summary>
    public static bool PathExists(string path) => Syscall.lstat(path, out _) == 0;

    /// <summary>
    /// The text of an error number as read by Marshal.GetLastWin32Error (errno here).
    /// </summary>
    public static string GetErrorText(int errorCode) => UnixMarshal.GetErrorDescription((Errno)errorCode);

    /// <summary>
    /// Turns transparent compression on or off. This machine's file systems have none, so it
    /// always fails, which the callers treat as "not compressed".
    /// </summary>
    public static bool SetCompression(string path, bool compress) => false;

    /// <summary>
    /// Moves a file. Across file systems it is copied and the source deleted, if
    /// <paramref name="flags"/> allow it. The progress callback runs once, when the data are in
    /// place. On failure errno is left for the caller.
    /// </summary>
    public static bool MoveWithProgress(string sourcePath, string targetPath, MoveProgressCallback progress, IntPtr data, MoveOptions flags)
    {
        if (Syscall.rename(sourcePath, targetPath) != 0)
        {
            if ((Errno)Marshal.GetLastWin32Error() != Errno.EXDEV || (flags & MoveOptions.CopyAllowed) == 0)
            {
                return false;
            }

            File.Copy(sourcePath, targetPath);
            File.Delete(sourcePath);
        }

        long size = new FileInfo(targetPath).Length;
        progress?.Invoke(size, size, size, size, 1u, MoveProgressReason.ChunkFinished, IntPtr.Zero, IntPtr.Zero, data);
        return true;
    }

    /// <summary>
    /// Fills the icon of a path: index 1 and the theme's folder icon for folders, index 2 and its
    /// generic document icon for files. A path that does not exist gives IntPtr.Zero, unless
    /// flag 0x10 (use the given attributes) says to take <paramref name="fileAttributes"/>
    /// instead. The handle must be given back through <see cref="DestroyIcon"/>.
    /// </summary>
    public static IntPtr GetShellFileInfo(string path, uint fileAttributes, ref ShellFileInfo info, uint flags)
    {
        bool isDirectory;
        if ((flags & 0x10u) != 0)
        {
            isDirectory = (fileAttributes & (uint)AttributeFlags.Directory) != 0;
        }
        else if (Directory.Exists(path))
        {
            isDirectory = true;
        }
        else if (File.Exists(path))
        {
            isDirectory = false;
        }
        else
        {
            return IntPtr.Zero;
        }

        info.IconIndex = isDirectory ? 1 : 2;
        Icon icon = (Icon)KindIcons.GetOrAdd(isDirectory, LoadThemeIcon).Clone();
        info.IconHandle = icon.Handle;
        IssuedIcons[info.IconHandle] = icon;
        return new IntPtr(1);
    }

    private static Icon LoadThemeIcon(bool isDirectory)
    {
        string name = isDirectory ? "places/folder.png" : "mimetypes/text-x-generic.png";
        string file = new[] { "Adwaita", "hicolor" }.Select(theme => "/usr/share/icons/" + theme + "/16x16/" + name).FirstOrDefault(File.Exists);
        if (file == null)
        {
            return SystemIcons.Application;
        }

        using (Bitmap bitmap = new Bitmap(file))
        {
            return Icon.FromHandle(bitmap.GetHicon());
        }
    }

    /// <summary>
    /// Gives back an icon handle from <see cref="GetShellFileInfo"/>.
    /// </summary>
    public static void DestroyIcon(IntPtr iconHandle)
    {
        if (IssuedIcons.TryRemove(iconHandle, out Icon icon))
        {
            icon.Dispose();
        }
    }

    /// <summary>
    /// True when the path is a mount point, the Linux form of a drive root.
    /// </summary>
    public static bool IsMountPoint(string path)
    {
        string fullPath = FilePath.TrimTrailingSeparator(Path.GetFullPath(path));
        return ReadMounts().Any(mount => mount.Item2 == fullPath);
    }

    /// <summary>
    /// The UUID of the file system mounted at or above the path, or "" when the system lists
    /// none for its device.
    /// </summary>
    public static string GetVolumeName(string path)
    {
        string device = GetMount(path)?.Item1;
        if (device == null || !device.StartsWith("/dev/", StringComparison.Ordinal) || !Directory.Exists("/dev/disk/by-uuid"))
        {
            return string.Empty;
        }

        string realDevice = GetFinalPathName(device);
        return Directory.EnumerateFileSystemEntries("/dev/disk/by-uuid").Where(link => GetFinalPathName(link) == realDevice).Select(Path.GetFileName).FirstOrDefault() ?? string.Empty;
    }

    /// <summary>
    /// The device number of the file system holding the path, in hex ("" when unreadable).
    /// </summary>
    public static string GetVolumeId(string path) => Syscall.stat(path, out Stat status) == 0 ? status.st_dev.ToString("X", CultureInfo.InvariantCulture) : string.Empty;

    /// <summary>
    /// Mounted file systems as (device, mount point), from /proc/self/mounts.
    /// </summary>
    private static List<(string, string)> ReadMounts()
    {
        return File.ReadAllLines("/proc/self/mounts").Select(line => line.Split(' ')).Where(fields => fields.Length > 2).Select(fields => (UnescapeMountField(fields[0]), UnescapeMountField(fields[1]))).ToList();
    }

    private static string UnescapeMountField(string text) => Regex.Replace(text, @"\\([0-7]{3})", match => ((char)Convert.ToInt32(match.Groups[1].Value, 8)).ToString());

    /// <summary>
    /// The mount holding the path: the longest mount point it lies under, the later one on a tie.
    /// </summary>
    private static (string, string)? GetMount(string path)
    {
        string fullPath = Path.GetFullPath(path).TrimEnd('/') + "/";
        (string, string)? found = null;
        foreach ((string, string) mount in ReadMounts())
        {
            if (fullPath.StartsWith(mount.Item2.TrimEnd('/') + "/", StringComparison.Ordinal) && (found == null || mount.Item2.Length >= found.Value.Item2.Length))
            {
                found = mount;
            }
        }

        return found;
    }

    /// <summary>
    /// Removes characters that may not appear in a path, so that path functions accept the text.
    /// </summary>
    public static string RemoveInvalidPathChars(string path)
    {
        char[] invalid = Path.GetInvalidPathChars();
        return path.IndexOfAny(invalid) < 0 ? path : new string(path.Where(c => Array.IndexOf(invalid, c) < 0).ToArray());
    }

    /// <summary>
    /// True when the desktop trash (freedesktop.org Trash in the user's data folder) can take the
    /// path, that is when its folders exist or can be made and are writable.
    /// </summary>
    public static bool CanRecycle(string path)
    {
        string trash = GetTrashDirectory();
        Directory.CreateDirectory(Path.Combine(trash, "files"));
        Directory.CreateDirectory(Path.Combine(trash, "info"));
        return Syscall.access(Path.Combine(trash, "files"), AccessModes.W_OK) == 0 && Syscall.access(Path.Combine(trash, "info"), AccessModes.W_OK) == 0;
    }

    /// <summary>
    /// Sends files and folders (a trailing separator marks a folder) to the desktop trash, or with
    /// <paramref name="allowUndo"/> false deletes them for good. A path that fails is logged and
    /// the rest go on.
    /// </summary>
    public static void Recycle(IList<string> paths, bool allowUndo)
    {
        foreach (string item in paths)
        {
            string path = Path.GetFullPath(FilePath.TrimTrailingSeparator(item));
            try
            {
                if (!allowUndo)
                {
                    if (Directory.Exists(path))
                    {
                        Directory.Delete(path, true);
                    }
                    else
                    {
                        File.Delete(path);
                    }
                }
                else
                {
                    MoveToTrash(path);
                }
            }
            catch (Exception ex)
            {
                AppLog.LogError(ex, path);
            }
        }
    }

    private static string GetTrashDirectory()
    {
        string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        if (string.IsNullOrEmpty(dataHome))
        {
            dataHome = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
        }

        return Path.Combine(dataHome, "Trash");
    }

    /// <summary>
    /// Moves one path into the home trash as the freedesktop.org Trash specification describes:
    /// files/NAME holds the data and info/NAME.trashinfo the original path and deletion date. NAME
    /// gets ".2", ".3" ... when taken. Across file systems the data are copied and then deleted.
    /// </summary>
    private static void MoveToTrash(string path)
    {
        string trash = GetTrashDirectory();
        Directory.CreateDirectory(Path.Combine(trash, "files"));
        Directory.CreateDirectory(Path.Combine(trash, "info"));
        string name = Path.GetFileName(path);
        for (int number = 1; ; number++)
        {
            string entryName = number == 1 ? name : name + "." + number.ToString(CultureInfo.InvariantCulture);
            string infoPath = Path.Combine(trash, "info", entryName + ".trashinfo");
            string targetPath = Path.Combine(trash, "files", entryName);
            if (PathExists(infoPath) || PathExists(targetPath))
            {
                continue;
            }

            StringBuilder escapedPath = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(path))
            {
                escapedPath.Append(b < 128 && (char.IsLetterOrDigit((char)b) || "/-_.~".IndexOf((char)b) >= 0) ? ((char)b).ToString() : "%" + b.ToString("X2", CultureInfo.InvariantCulture));
            }

            File.WriteAllText(infoPath, "[Trash Info]\nPath=" + escapedPath + "\nDeletionDate=" + DateTime.Now.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture) + "\n");
            try
            {
                if (Syscall.rename(path, targetPath) != 0)
                {
                    if ((Errno)Marshal.GetLastWin32Error() != Errno.EXDEV)
                    {
                        UnixMarshal.ThrowExceptionForLastError();
                    }

                    if (Directory.Exists(path))
                    {
                        CopyDirectory(path, targetPath);
                        Directory.Delete(path, true);
                    }
                    else
                    {
                        File.Copy(path, targetPath);
                        File.Delete(path);
                    }
                }
            }
            catch
            {
                File.Delete(infoPath);
                throw;
            }

            return;
        }
    }

    private static void CopyDirectory(string sourcePath, string targetPath)
    {
        Directory.CreateDirectory(targetPath);
        foreach (string file in Directory.GetFiles(sourcePath))
        {
            File.Copy(file, Path.Combine(targetPath, Path.GetFileName(file)));
        }

        foreach (string directory in Directory.GetDirectories(sourcePath))
        {
            CopyDirectory(directory, Path.Combine(targetPath, Path.GetFileName(directory)));
        }
    }
}
