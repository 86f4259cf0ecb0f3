using System;
using System.IO;
using Microsoft.Win32.SafeHandles;
using Mono.Unix;

/// <summary>
/// Cached stats of a file below 2 GiB (length kept as int). The stats are read with stat(2), or
/// lstat(2) for an entry that is a symbolic link, so a link is seen itself, not its target.
/// </summary>
internal class FileDataSmall : FileData
{
    private int _size;

    public FileDataSmall(long fileSize)
    {
        Size = fileSize;
    }

    public override long Size
    {
        get => _size;
        set => _size = checked((int)value);
    }

    /// <summary>
    /// Physical identity: inode and device number.
    /// </summary>
    public FileId Key { get; set; }

    /// <summary>
    /// Bytes allocated on disk.
    /// </summary>
    public long AllocatedSize { get; set; }

    public override long GetFileSize(IFileEntry fileInfo) => ContentLength(fileInfo, Stat(fileInfo));

    /// <summary>
    /// Reads the stats by path; the handle is not needed here. Fragment counts are not available.
    /// </summary>
    protected override void UpdateFromHandle(IFileEntry fileInfo, bool updateFragmentsCount, SafeFileHandle fileHandle)
    {
        var info = Stat(fileInfo);
        Size = ContentLength(fileInfo, info);
        LastWriteTime = File.GetLastWriteTime(FilePath.ToText(fileInfo.Path));
        AllocatedSize = info.BlocksAllocated * 512;
        CachedHardLinkCount = (int)info.LinkCount;
        Key = new FileId((ulong)info.Inode, info.Device.ToString());
        Attributes = (info.IsSymbolicLink ? FileAttributes.ReparsePoint : 0) |
                     ((info.FileAccessPermissions & FileAccessPermissions.UserWrite) == 0 ? FileAttributes.ReadOnly : 0);
    }

    public override bool TryLoadFromHandle(IFileEntry fileInfo, SafeFileHandle fileHandle)
    {
        try
        {
            UpdateFromHandle(fileInfo, true, fileHandle);
            return true;
        }
        catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is UnauthorizedAccessException || ex is OverflowException)
        {
            return false;
        }
    }

    /// <summary>The length of the content: a symbolic link's is that of its target.</summary>
    private static long ContentLength(IFileEntry fileInfo, UnixFileSystemInfo info)
    {
        string path = FilePath.ToText(fileInfo.Path);
        return info.IsSymbolicLink && File.Exists(path) ? new FileInfo(path).Length : info.Length;
    }

    private static UnixFileSystemInfo Stat(IFileEntry fileInfo)
    {
        string path = FilePath.ToText(fileInfo.Path);
        return fileInfo.IsSymbolicLink ? new UnixSymbolicLinkInfo(path) : new UnixFileInfo(path);
    }
}
