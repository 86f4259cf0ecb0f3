/*
 * Represents one scanned file whose path comes from its Name and Folder, while its size, key,
 * times and attribute flags live in a FileDataSmall or FileDataBig object. Getters of values
 * backed by the disk call RefreshStats(false), so the first such read stats the file and later
 * reads reuse the result until ResetCache or a forced refresh. Metadata is created only when first
 * needed.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Mono.Unix.Native;

/// <summary>
/// The scan record of a file on disk. Its stats live in a <see cref="FileData"/> data object and
/// are read on first use; identity is the inode and device, so hard links share one key and a
/// symbolic link (<see cref="IsSymbolicLink"/>) has its own.
/// </summary>
internal sealed class FileEntry : IFileEntry
{
    /// <summary>
    /// Shared by all instances; Interlocked increments it, so ids stay distinct across threads.
    /// </summary>
    private static long _lastId;

    /// <summary>
    /// The ContentLength setter replaces this with a new data object when a length passes
    /// int.MaxValue; both data kinds are FileDataSmall.
    /// </summary>
    private FileDataSmall _data;

    /// <summary>
    /// Null until EnsureMetadata runs; while it is null, ShaHash reads 0.
    /// </summary>
    private FileMetadata _metadata;

    /// <summary>
    /// Set before the read is tried, so a failed read is not retried until ResetCache clears the
    /// flag or a refresh is forced.
    /// </summary>
    private bool _loaded;

    /// <summary>
    /// Starts with an empty name in the root folder and a length of zero.
    /// </summary>
    public FileEntry()
    {
        Name = string.Empty;
        Folder = DirectoryNode.Root;
        _data = new FileDataSmall(0);
    }

    public FileEntry(DirectoryItem item)
    {
        Name = item.Name;
        Folder = item.Directory;
        IsSymbolicLink = item.IsSymlink;
        // The cast holds whichever data kind CreateForSize returns, because FileDataBig derives
        // from FileDataSmall.
        _data = (FileDataSmall)FileData.CreateForSize(item.Size);
    }

    /// <summary>
    /// A new per-instance id (never 0 before wrapping).
    /// </summary>
    public static uint GetNextId() => (uint)Interlocked.Increment(ref _lastId);

    /// <summary>
    /// Taken once at construction, so each entry keeps the id it was given.
    /// </summary>
    public uint InstanceId { get; } = GetNextId();

    public string Name { get; set; }

    public string ContainerPath => Folder.ToString();

    public string Extension => System.IO.Path.GetExtension(Name);

    public DirectoryNode Folder { get; set; }

    /// <summary>
    /// A folder without a parent counts as its own parent.
    /// </summary>
    public DirectoryNode ParentFolder => Folder.Parent ?? Folder;

    public DirectoryNode VolumeNode => Folder.GetRoot();

    /// <summary>
    /// Built anew on every read from Folder and Name, so changing either one changes the path.
    /// </summary>
    public FilePath Path => FilePath.FromText(Folder.ResolveFullPath(Name));

    public FilePath NormalizedPath => Path;

    public long ContentLength
    {
        get => _data.Size;
        set
        {
            // FileDataSmall's setter would throw OverflowException through its checked cast, so a
            // larger value needs a new data object. For example, 3,000,000,000 exceeds
            // 2,147,483,647 and swaps in new data, while 1,000 only updates Size on the current
            // data.
            if (value > int.MaxValue && !(_data is FileDataBig))
                _data = (FileDataSmall)FileData.CreateForSize(value);
            else
                _data.Size = value;
        }
    }

    public long AllocatedSize => SizeOnDisk;

    public uint LinkId
    {
        get => _data.FileLinkId;
        set => _data.FileLinkId = value;
    }

    public int QuickHash { get; set; }

    public int ShaHash
    {
        // Reading does not create metadata, but writing does.
        get => _metadata?.ShaHash ?? 0;
        set => EnsureMetadata().ShaHash = value;
    }

    public FileId Key
    {
        get
        {
            RefreshStats(false);
            return _data.Key;
        }
    }

    public DateTime LastWriteTime
    {
        get
        {
            RefreshStats(false);
            return _data.GetLastWriteTime(this);
        }
        set => _data.SetLastWriteTime(value);
    }

    public bool IsMarked { get; set; }

    public bool IsKept { get; set; }

    public bool IsEncrypted { get; set; }

    public bool IsReadOnly
    {
        get
        {
            RefreshStats(false);
            return _data.IsReadOnly;
        }
        set => _data.IsReadOnly = value;
    }

    public bool IsSystem
    {
        get
        {
            RefreshStats(false);
            return _data.IsSystem;
        }
        set => _data.IsSystem = value;
    }

    public bool IsDirectory => false;

    public bool StatsLoaded { get; set; }

    public bool IsSymbolicLink { get; set; }

    public bool IsCompressed
    {
        get
        {
            RefreshStats(false);
            return _data.IsCompressed;
        }
        set => _data.IsCompressed = value;
    }

    public bool IsOffline { get; set; }

    public bool CompressionSkipped { get; set; }

    public bool IsDeleted { get; set; }

    /// <summary>
    /// The file cannot be written (access(2) sets the error the caller then reports).
    /// </summary>
    public bool IsWriteDenied => Syscall.access(FilePath.ToText(Path), AccessModes.W_OK) != 0;

    public bool IsInArchive => false;

    public int FragmentCount => _data.FragmentsCount;

    public long SizeOnDisk
    {
        get
        {
            RefreshStats(false);
            return _data.AllocatedSize;
        }
        set => _data.AllocatedSize = value;
    }

    public FileVersionInfo VersionInfo => FileVersionInfo.GetVersionInfo(FilePath.ToText(Path));

    public bool HasValidKey => Key.IsValid;

    public int LinkCount => GetLinkCount();

    public MediaInfoBase Metadata => _metadata;

    public bool HasMetadata => _metadata != null;

    public uint Crc { get; set; }

    public int ErrorCode { get; private set; }

    public bool IsProtected { get; set; }

    public int SizeGroupIndex { get; set; }

    public int LengthGroupIndex { get; set; }

    /// <summary>
    /// Reads the stats from disk once, or again with <paramref name="force"/>. A failed read leaves
    /// the values as they were.
    /// </summary>
    public void RefreshStats(bool force)
    {
        if (_loaded && !force)
            return;
        _loaded = true;
        _data.TryLoadFromHandle(this, null);
    }

    /// <summary>
    /// Only this entry's key has to be valid, so an entry whose stats could not be read never
    /// matches anything by key.
    /// </summary>
    public bool HasSameKey(IFileEntry other) => other != null && Key.IsValid && Key == other.Key;

    public bool IsSamePathAs(IFileEntry other) => other != null && FilePath.ToText(Path) == FilePath.ToText(other.Path);

    /// <summary>
    /// Shares its data with <paramref name="other"/>, or is a symbolic link resolving to it.
    /// </summary>
    public bool IsLinkedTo(IFileEntry other) =>
        other != null && (HasSameKey(other) || IsSymbolicLink && Syscall.stat(FilePath.ToText(Path), out var target) == 0 &&
                          other.Key == new FileId(target.st_ino, target.st_dev.ToString()));

    /// <summary>
    /// Reference equality still matches an entry with itself when its key is not valid.
    /// </summary>
    public bool IsSameFileAs(IFileEntry other) => ReferenceEquals(this, other) || HasSameKey(other);

    public void ApplyFragmentCount(int fragmentCount) => _data.SetFragmentsCount(fragmentCount);

    public void ApplyLastWriteTime(DateTime lastWriteTime) => _data.SetLastWriteTime(lastWriteTime);

    public void ApplyErrorCode(int errorCode) => ErrorCode = errorCode;

    public uint ReadFileId()
    {
        // Forces a new stat, so the id reflects the file as it is on disk now.
        RefreshStats(true);
        return (uint)_data.Key.FileIndex;
    }

    /// <summary>
    /// Values already held stay in place until the next getter reads them again.
    /// </summary>
    public void ResetCache() => _loaded = false;

    /// <summary>
    /// Ends with _loaded set, so later getters return the copied values instead of statting this
    /// entry's own path.
    /// </summary>
    public void CopyFrom(IFileEntry other)
    {
        _data.CopyLinkInfoFrom(other);
        _data.Key = other.Key;
        _data.SetLastWriteTime(other.LastWriteTime);
        ContentLength = other.ContentLength;
        SizeOnDisk = other.SizeOnDisk;
        _loaded = true;
    }

    public MediaInfoBase EnsureMetadata() => _metadata ??= new FileMetadata(this);

    public int GetLinkCount()
    {
        RefreshStats(false);
        return _data.GetHardLinkCount(this);
    }

    /// <summary>
    /// The full path, which ResultsView.GetSelectionInfo shows for a file row.
    /// </summary>
    public override string ToString() => FilePath.ToText(Path);
}
