/*
 * Wraps a file entry with a lazily computed path, a tracked content stream and current and target
 * states, and orders instances for processing. Most properties read straight through to the entry;
 * the path is cached in a field until CloseStream clears it. Streams assigned to ContentStream are
 * registered with StreamTracker. CloseStream releases them, and it is also run by Dispose and,
 * past a global open-stream count, by TrimIfLarge. Compare sorts by size group, then length group,
 * then archive membership, then drive parallelism.
 */
using System;
using System.IO;

/// <summary>
/// Middle layer abstraction for a file to get size, checksum, path and content stream
/// </summary>
internal sealed class CachedFile : IDisposable
{
    /// <summary>
    /// Owned by this instance and replaced or closed only through ContentStream and CloseStream.
    /// </summary>
    private Stream contentStream;
    private string path;
    private FileId context;
    public FileId Context
    {
        get => context; set => context = value;
    }
    private DriveSemaphore driveSemaphore;
    public DriveSemaphore DriveSemaphore
    {
        get => driveSemaphore; set => driveSemaphore = value;
    }
    private readonly IFileEntry fileInfo;
    public IFileEntry FileInfo => fileInfo;

    public long FileSize => FileInfo.SizeOnDisk;

    public FileState CurrentStatus { get; set; } = FileState.Unknown;

    public FileState TargetStatus { get; set; } = FileState.Unknown;

    public uint Checksum => FileInfo.Crc;

    /// <summary>
    /// Returns unified file path
    /// </summary>
    public string Path => path ?? (path = FilePath.ToText(FileInfo.Path));

    public string Volume => FileInfo.VolumeNode.VolumeName;

    public bool IsInArchive => FileInfo.IsInArchive;

    public bool IsLink => FileInfo.IsSymbolicLink;

    public bool IsSystemVolume => FileInfo.Folder.IsSystemVolume;

    public bool IsDirty { get; set; }

    /// <summary>
    /// Path of the archive that holds the file
    /// </summary>
    public string ArchivePath
    {
        get
        {
            // Only archived entries are cast to LinkedFileEntry; other files yield an empty string
            // rather than null.
            if (IsInArchive)
                return ((LinkedFileEntry)FileInfo).ArchivePath;
            return string.Empty;
        }
    }

    public string PathInArchive
    {
        get
        {
            if (IsInArchive)
                return ((LinkedFileEntry)FileInfo).FolderInArchive + FileInfo.Name;
            return string.Empty;
        }
    }

    /// <summary>
    /// Stream to read the file content, closed when it can no longer be read
    /// </summary>
    public Stream ContentStream
    {
        get
        {
            if (contentStream == null)
                return null;
            // An unreadable stream is closed here, which also nulls the field and resets the path
            // and status caches, so callers get null instead of a dead stream.
            if (!contentStream.CanRead)
                CloseStream(true);
            return contentStream;
        }
        set
        {
            if (contentStream != value)
            {
                // The previous stream is closed before the new one is stored, and this full close
                // also clears the cached path and resets CurrentStatus to Unknown.
                CloseStream(true);
                contentStream = value;
                StreamTracker.Track(contentStream);
            }
        }
    }
    public CachedFile(IFileEntry file)
    {
        fileInfo = file;
        Context = file.Key;
    }
    /// <summary>
    /// Closes the stream when too many streams are open
    /// </summary>
    /// <remarks>
    /// https://stackoverflow.com/questions/8503843/too-many-open-files-in-system-how-to-deal-with-filterstreams
    /// </remarks>
    public void TrimIfLarge()
    {
        // Once 102400 or more tracked streams are open, only the stream is closed and the cached
        // path and status are kept.
        if (102400 <= StreamTracker.OpenCount)
            CloseStream(false);
    }
    /// <summary>
    /// Release unmanaged data
    /// </summary>
    public void CloseStream(bool clearMetaCache = true)
    {
        if (contentStream != null)
        {
            var stream = contentStream;
            // The field is cleared before disposal, so this instance holds no disposed stream even
            // if disposal throws.
            contentStream = null;
            // Only FileStream instances are removed from StreamTracker before being disposed;
            // other streams are disposed directly.
            if (stream is FileStream)
            {
                StreamTracker.Untrack(stream);
                Disposal.Dispose(stream);
            }
            else
            {
                stream.Dispose();
            }
        }
        if (clearMetaCache)
        {
            path = null;
            CurrentStatus = FileState.Unknown;
        }
    }
    public void Dispose()
    {
        // Exceptions from closing are swallowed, so Dispose does not throw.
        try { CloseStream(true); } catch { }
    }

    public override string ToString()
    {
        return StringExtensions.ToStringOrEmpty(FileInfo);
    }

    public static int Compare(CachedFile a, CachedFile b)
    {
        var aSizeGroupIndex = a.FileInfo.SizeGroupIndex;
        var bSizeGroupIndex = b.FileInfo.SizeGroupIndex;
        // Higher group indexes sort first: a=2, b=5 returns 3, placing b before a.
        if (aSizeGroupIndex != bSizeGroupIndex)
            return bSizeGroupIndex - aSizeGroupIndex;
        var aLengthGroupIndex = a.FileInfo.LengthGroupIndex;
        var bLengthGroupIndex = b.FileInfo.LengthGroupIndex;
        if (aLengthGroupIndex != bLengthGroupIndex)
            return bLengthGroupIndex - aLengthGroupIndex;
        var aIsInArchive = a.IsInArchive;
        var bIsInArchive = b.IsInArchive;
        // bool.CompareTo orders false before true, so files outside archives come first.
        if (aIsInArchive != bIsInArchive)
        {
            return a.IsInArchive.CompareTo(b.IsInArchive);
        }
        // Order by drive
        if (b.Volume != a.Volume && b.IsSystemVolume != a.IsSystemVolume)
            return (b.DriveSemaphore?.MaxDegreeOfParallelism ?? 1).CompareTo(a.DriveSemaphore?.MaxDegreeOfParallelism ?? 1);
        // Reached when every key above ties. The drive step applies only when both the volumes and
        // the system-volume flags differ. It puts the higher MaxDegreeOfParallelism first: a=4,
        // b=1 gives 1.CompareTo(4) = -1. A missing semaphore counts as 1.
        return 0;
    }

    public override bool Equals(object obj)
    {
        // Equality is by reference. Two instances wrapping the same IFileEntry share a hash code
        // but are not equal.
        return ReferenceEquals(this, obj);
    }

    public override int GetHashCode()
    {
        // Hashes the readonly wrapped entry, so one instance always yields the same hash,
        // consistent with its reference equality.
        return FileInfo.GetHashCode();
    }

    public static bool operator ==(CachedFile a, CachedFile b)
    {
        return ReferenceEquals(a, b);
    }

    public static bool operator !=(CachedFile a, CachedFile b)
    {
        return !ReferenceEquals(a, b);
    }
}
