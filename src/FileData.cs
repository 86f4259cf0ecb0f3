using System;
using System.IO;
using System.Threading;
using Microsoft.Win32.SafeHandles;
#nullable enable

/// <summary>
/// Cached data of a file, used to check the file again later.
/// </summary>
internal abstract class FileData : IFileSystemEntry
{
    /// <summary>
    /// Marks attributes that have not been read yet.
    /// </summary>
    protected const FileAttributes UnsetAttributes = (FileAttributes)int.MinValue;

    /// <summary>
    /// Shared by every entry and advanced atomically, so threads never get the same id. Increment
    /// returns the new value, so the first id after a reset is 1 and 0 can mean "not assigned".
    /// </summary>
    private static long _fileIndex;

    private FileAttributes _fileAttributes = UnsetAttributes;
    /// <summary>
    /// Any negative value means the count has not been read. GetHardLinkCount recomputes whenever
    /// it sees one, including values copied in by CopyLinkInfoFrom.
    /// </summary>
    protected int CachedHardLinkCount = -1;

    /// <summary>
    /// Last modified time of the file.
    /// </summary>
    private DateTime _lastWriteTime;

    private FileState _hash = FileState.Unknown;

    private ulong _signature;

    /// <summary>
    /// Gets or sets the file length.
    /// </summary>
    /// <value>The length of the file in bytes.</value>
    public abstract long Size { set; get; }

    /// <summary>
    /// Gets the actual file size.
    /// </summary>
    public abstract long GetFileSize(IFileEntry fileInfo);

    protected abstract void UpdateFromHandle(IFileEntry fileInfo, bool updateFragmentsCount, SafeFileHandle? fileHandle);

    public abstract bool TryLoadFromHandle(IFileEntry fileInfo, SafeFileHandle? fileHandle);

    /// <summary>
    /// Gets or sets the last modified time of the file.
    /// </summary>
    protected DateTime LastWriteTime
    {
        get => _lastWriteTime;
        set => _lastWriteTime = value;
    }

    /// <summary>
    /// The file link id.
    /// </summary>
    public uint FileLinkId { get; set; }

    /// <summary>
    /// Gets or sets the fragments count for a file.
    /// </summary>
    public int FragmentsCount { get; protected set; } = -1;

    /// <summary>
    /// Gets or sets the file attributes.
    /// </summary>
    /// <value>The attributes of the file on the file system.</value>
    protected FileAttributes Attributes
    {
        get => _fileAttributes;
        set => _fileAttributes = value;
    }

    /// <summary>
    /// Gets or sets the file data hash.
    /// </summary>
    public FileState Hash
    {
        get => _hash;
        set => _hash = value;
    }

    /// <summary>
    /// Gets or sets the file signature.
    /// </summary>
    public ulong Signature
    {
        get => _signature;
        set => _signature = value;
    }

    /// <summary>
    /// <see langword="true"/> if the file is read-only.
    /// </summary>
    public bool IsReadOnly
    {
        get => FileAttributeExtensions.IsReadOnlyAttribute(Attributes);
        // Only the ReadOnly bit is cleared and then set again. All other bits are kept, including
        // the UnsetAttributes marker bit if attributes were never read.
        set => Attributes = (_fileAttributes & ~(FileAttributes.ReadOnly)) |
                (value ? FileAttributes.ReadOnly : 0);
    }

    /// <summary>
    /// <see langword="true"/> if the file is a system file.
    /// </summary>
    public bool IsSystem
    {
        get => FileAttributeExtensions.IsSystemFile(Attributes);
        set => Attributes = (_fileAttributes & ~(FileAttributes.System)) |
                (value ? FileAttributes.System : 0);
    }

    /// <summary>
    /// <see langword="true"/> if the file is read-only or system.
    /// </summary>
    public bool IsReadOnlyOrSystem => (_fileAttributes & (FileAttributes.System | FileAttributes.ReadOnly)) != 0;

    /// <summary>
    /// <see langword="true"/> if the file is compressed by the file system.
    /// </summary>
    public bool IsCompressed
    {
        get => FileAttributeExtensions.IsCompressed(Attributes);
        set => Attributes = (_fileAttributes & ~(FileAttributes.Compressed)) |
                (value ? FileAttributes.Compressed : 0);
    }

    /// <summary>
    /// <see langword="true"/> if the file is a symbolic link.
    /// </summary>
    public bool IsSymbolicLink
    {
        get => FileAttributeExtensions.IsReparsePoint(Attributes);
        set => Attributes = (_fileAttributes & ~(FileAttributes.ReparsePoint)) |
                (value ? FileAttributes.ReparsePoint : 0);
    }

    /// <summary>
    /// Last time the file was modified.
    /// </summary>
    /// <param name="fileInfo">The <see cref="IFileEntry"/> pointing to the file.</param>
    /// <returns>Date of last modification of the file.</returns>
    public DateTime GetLastWriteTime(IFileEntry fileInfo)
    {
        // A default DateTime means the time is unknown. Refresh then opens the file itself,
        // because no handle is passed.
        if (DateTimeExtensions.IsDefault(LastWriteTime))
        {
            // Modification time unknown: read it now.
            Refresh(fileInfo, false, null);
        }

        return LastWriteTime;
    }

    /// <summary>
    /// Gets the actual number of hard links to this file.
    /// </summary>
    /// <param name="fileInfo">File info containing the file path.</param>
    /// <returns>A <see cref="int"/> indicating the number of links to the file.</returns>
    public int GetHardLinkCount(IFileEntry fileInfo)
    {
        if (CachedHardLinkCount >= 0)
        {
            return CachedHardLinkCount;
        }

        return ComputeHardLinkCount(fileInfo);
    }

    /// <summary>
    /// Updates the cache with the real hard link count.
    /// </summary>
    public int ComputeHardLinkCount(IFileEntry fileInfo)
    {
        CachedHardLinkCount = ArchiveReader.GetHardLinkCount(FilePath.ToText(fileInfo.Path), IsSymbolicLink);
        return CachedHardLinkCount;
    }

    public void Refresh(IFileEntry fileInfo, bool updateFragmentsCount, SafeFileHandle? fileHandle = null)
    {
        // The caller's handle is used only while it is open and valid, and it is never disposed
        // here.
        if (fileHandle is not null && !fileHandle.IsInvalid && !fileHandle.IsClosed)
        {
            UpdateFromHandle(fileInfo, updateFragmentsCount, fileHandle);
            return;
        }
        // This handle is opened here and disposed when the method returns, so UpdateFromHandle
        // must not keep it. IsSymbolicLink is passed on to the open flags.
        using var openedHandle = ArchiveReader.OpenWithFlags(FilePath.ToText(fileInfo.Path), fileInfo.IsSymbolicLink);
        UpdateFromHandle(fileInfo, updateFragmentsCount, openedHandle);
    }

    public void SetLastWriteTime(DateTime lastWriteTime)
    {
        LastWriteTime = lastWriteTime;
    }

    public void SetFragmentsCount(int fragmentsCount)
    {
        FragmentsCount = fragmentsCount;
    }

    /// <summary>
    /// Gets the cached file link id, or requests a new one.
    /// </summary>
    public uint EnsureFileLinkId()
    {
        // Ids are assigned lazily. 0 is the "none yet" marker because NextFileLinkId never returns
        // 0 before wrapping.
        if (FileLinkId == 0)
        {
            FileLinkId = NextFileLinkId();
        }

        return FileLinkId;
    }

    /// <summary>
    /// Gets a new file link id.
    /// </summary>
    public static uint NextFileLinkId()
    {
        return (uint)Interlocked.Increment(ref _fileIndex);
    }

    /// <summary>
    /// Entries that already hold an id keep it. Ids handed out after a reset start again at 1 and
    /// can equal ids that are still stored.
    /// </summary>
    public static void ResetFileLinkIds()
    {
        _fileIndex = 0;
    }

    public void CopyLinkInfoFrom(IFileEntry fileInfo)
    {
        FileLinkId = fileInfo.LinkId;
        // The copied count may be negative. In that case GetHardLinkCount still treats it as
        // unread and recomputes it.
        CachedHardLinkCount = fileInfo.GetLinkCount();
    }

    /// <summary>
    /// Returns a data object for the given file size.
    /// </summary>
    /// <param name="fileSize">Size of the file to get data object for.</param>
    /// <returns>Data class for a file with the given size.</returns>
    public static FileData CreateForSize(long fileSize)
    {
        // For big files, we choose the class with long instead of int as file size type.
        return fileSize > int.MaxValue ? new FileDataBig(fileSize) : new FileDataSmall(fileSize);
    }

    public override string ToString()
    {
        return $"{"Size"}: {Size}," +
            $"\n{"FileLinkId"}: {FileLinkId}," +
            $"\n{"LastWriteTime"}: {LastWriteTime}," +
            $"\n{"_cachedHardLinkCount"}: {CachedHardLinkCount}," +
            $"\n{"FragmentsCount"}: {FragmentsCount}," +
            $"\n{"Hash"}: {Hash}," +
            $"\n{"IsReadOnly"}: {IsReadOnly}," +
            $"\n{"IsSystem"}: {IsSystem}," +
            $"\n{"IsReadOnlyOrSystem"}: {IsReadOnlyOrSystem}," +
            $"\n{"IsCompressed"}: {IsCompressed}," +
            $"\n{"IsSymbolicLink"}: {IsSymbolicLink}";
    }
}
