using System;
using System.Diagnostics;
using System.IO;
#nullable enable

/// <summary>
/// Represents a file entry inside an archive that forwards most data to an underlying file entry.
/// </summary>
internal sealed partial class DelegatingFileInfo : IFileEntry, LinkedFileEntry
{
    /// <summary>
    /// Characters that enclose an archive key.
    /// </summary>
    public static readonly char[] BraceChars = { '{', '}' };

    /// <summary>
    /// This file's underlying entry.
    /// </summary>
    private readonly IFileEntry _file;

    /// <summary>
    /// The file index.
    /// </summary>
    private readonly uint _fileIndex;

    /// <summary>
    /// Null until EnsureMetadata runs. Until then ShaHash reads 0 and writes to it are dropped.
    /// </summary>
    private FileMetadata? _metadata;

    /// <summary>
    /// Last write time of the archive entry.
    /// </summary>
    private DateTime _lastWriteTime;

    /// <summary>
    /// Size of the archive entry.
    /// </summary>
    private long _length;

    private FileState _hashKind;

    private string _archivePath = string.Empty;

    private string _folderInArchive = string.Empty;

    /// <summary>
    /// The file index of the file.
    /// </summary>
    public uint InstanceId => _fileIndex;

    public string Name
    {
        get => _file.Name;
        set => _file.Name = value;
    }

    public string ContainerPath => _file.ContainerPath;

    public string Extension => _file.Extension;

    public DirectoryNode Folder
    {
        get => _file.Folder;
        set => _file.Folder = value;
    }

    public DirectoryNode ParentFolder => _file.ParentFolder;

    public DirectoryNode VolumeNode => _file.VolumeNode;

    public FilePath Path => _file.Path;

    public FilePath NormalizedPath => _file.NormalizedPath;

    public long ContentLength
    {
        get => _file.ContentLength;
        set => _file.ContentLength = value;
    }

    public long AllocatedSize => _file.AllocatedSize;

    public uint LinkId
    {
        get => _file.LinkId;
        set => _file.LinkId = value;
    }

    public int QuickHash
    {
        get => _file.QuickHash;
        set => _file.QuickHash = value;
    }

    public int ShaHash
    {
        get => _metadata?.ShaHash ?? 0;
        set
        {
            // Without metadata the value is discarded, so call EnsureMetadata first if the
            // priority must stick.
            if (_metadata != null)
            {
                _metadata.ShaHash = value;
            }
        }
    }

    public int HashSeed => 0;

    public string Suffix => string.Empty;

    public FileId Key => GetKey();

    public FileId GetKey()
    {
        // InstanceId is drawn for each wrapper instance. Two wrappers of the same file in the same
        // location therefore get different keys.
        return new FileId(InstanceId, VolumeNode.Id);
    }

    /// <summary>
    /// Gets or sets the last time this file was written to.
    /// </summary>
    public DateTime LastWriteTime
    {
        get => _lastWriteTime;
        set => _lastWriteTime = value;
    }

    public bool IsMarked
    {
        get => _file.IsMarked;
        set => _file.IsMarked = value;
    }

    public bool IsKept
    {
        get => _file.IsKept;
        set => _file.IsKept = value;
    }

    public bool IsEncrypted
    {
        get => _file.IsEncrypted;
        set => _file.IsEncrypted = value;
    }

    public bool IsReadOnly
    {
        get => _file.IsReadOnly;
        set => _file.IsReadOnly = value;
    }

    public bool IsSystem
    {
        get => _file.IsSystem;
        set => _file.IsSystem = value;
    }

    public bool IsDirectory => _file.IsDirectory;

    public bool StatsLoaded
    {
        get => _file.StatsLoaded;
        set => _file.StatsLoaded = value;
    }

    public bool IsSymbolicLink
    {
        get => false;
        set
        {
        }
    }

    public bool IsCompressed
    {
        get => _file.IsCompressed;
        set => _file.IsCompressed = value;
    }

    public bool IsOffline
    {
        get => _file.IsOffline;
        set => _file.IsOffline = value;
    }

    public bool CompressionSkipped
    {
        get => true;
        set
        {
        }
    }

    public bool IsDeleted
    {
        get => _file.IsDeleted;
        set => _file.IsDeleted = value;
    }

    public bool IsWriteDenied => _file.IsWriteDenied;

    /// <summary>
    /// This is always true, so GetPathOrEmpty and GetNameOrEmpty return the keys for every wrapper,
    /// even when the keys are empty.
    /// </summary>
    public bool IsInArchive => true;

    public int FragmentCount => _file.FragmentCount;

    /// <summary>
    /// Gets or sets the length of the archive entry in bytes.
    /// </summary>
    public long SizeOnDisk
    {
        get => _length;
        set => _length = value;
    }

    public FileVersionInfo VersionInfo => _file.VersionInfo;

    /// <summary>
    /// Gets the archive key without braces.
    /// </summary>
    public string ArchivePath
    {
        get => _archivePath;
        private set => _archivePath = value;
    }

    /// <summary>
    /// Gets the archive key enclosed in braces.
    /// </summary>
    public string BracedArchivePath => string.Concat(BraceChars[0].ToString(), ArchivePath, BraceChars[1].ToString());

    /// <summary>
    /// Gets the full path of the containing directory node.
    /// </summary>
    public string FolderInArchive
    {
        get => _folderInArchive;
        private set => _folderInArchive = value;
    }

    public bool HasValidKey => FileAttributeHelper.IsValidKey(ArchivePath);

    public int LinkCount => -1;

    public FileState HashKind
    {
        get => _hashKind;
        set => _hashKind = value;
    }

    public MediaInfoBase? Metadata => _metadata;

    public bool HasMetadata => _metadata != null;

    /// <summary>
    /// Creates a new entry that wraps the given directory item.
    /// </summary>
    /// <param name="file">Underlying directory item.</param>
    public DelegatingFileInfo(DirectoryItem file)
        : this(new FileEntry(file))
    {
    }

    /// <summary>
    /// Creates a new entry that wraps the given file entry.
    /// </summary>
    /// <param name="file">Underlying file entry.</param>
    public DelegatingFileInfo(IFileEntry file)
    {
        _file = file;

        // Each wrapper takes a fresh id at construction and never reuses the id of the wrapped
        // entry.
        _fileIndex = FileEntry.GetNextId();

        // Keys are set only when the root location lies in an archive. Otherwise ArchivePath and
        // FolderInArchive stay empty.
        LoadKey();
    }

    /// <summary>
    /// Reads the archive keys from the root location of the underlying file.
    /// </summary>
    public void LoadKey()
    {
        if (_file.Folder.IsInArchive)
        {
            var (bareKey, rawKey) = SplitKey(_file.Folder);
            ArchivePath = bareKey;
            FolderInArchive = rawKey;
        }
    }

    /// <summary>
    /// Splits a directory node into the archive key and the full node path.
    /// </summary>
    public static (string, string) SplitKey(DirectoryNode directory)
    {
        string bareKey = string.Empty;
        string rawKey = string.Empty;
        if (directory.IsInArchive)
        {
            // Trim strips every leading and trailing brace; for example "{abc}" becomes "abc".
            // FolderInArchive keeps the full node path, and later code appends Name to it with no
            // separator.
            bareKey = directory.GetArchiveRoot().FullPath.Trim(BraceChars);
            rawKey = directory.FullPath;
        }

        return (bareKey, rawKey);
    }

    public static DirectoryNode ResolveLocation(string key, string path)
    {
        // This builds the same "{key}" form as BracedArchivePath, so a key from SplitKey maps back to its
        // braced root.
        string bracedKey = string.Concat(BraceChars[0].ToString(), key, BraceChars[1].ToString());
        return DirectoryTree.Instance.GetOrCreate(bracedKey, path);
    }

    public static bool IsBracedArchivePath(string value)
    {
        // Only the first character is tested, so a closing brace is not required.
        return StringExtensions.HasValue(value) && value[0] == BraceChars[0];
    }

    /// <summary>
    /// Reads the entry data from the archive when the length is not yet known.
    /// </summary>
    public void RefreshStats(bool force)
    {
        // A positive length means the stats are already loaded. A zero-length entry is looked up
        // again on every call.
        if (SizeOnDisk > 0)
        {
            return;
        }

        string entryPath = FolderInArchive + Name;
        var entryInfo = OperationScope.GetEntryInfo(ArchivePath, entryPath);
        // A null lookup leaves every field as it was.
        if (entryInfo != null)
        {
            // Only the ReadOnly and System bits are taken from the entry. They are written through
            // to the underlying entry, while SizeOnDisk and LastWriteTime stay on this wrapper.
            FileAttributes attributes = (FileAttributes)entryInfo.Attributes;
            IsReadOnly = (attributes & FileAttributes.ReadOnly) != 0;
            IsSystem = (attributes & FileAttributes.System) != 0;
            StatsLoaded = true;
            SizeOnDisk = entryInfo.Length;
            LastWriteTime = entryInfo.LastWriteTime.DateTime;
        }
    }

    public bool HasSameKey(IFileEntry? other)
    {
        return _file.HasSameKey(other);
    }

    public bool IsSamePathAs(IFileEntry? other)
    {
        return _file.IsSamePathAs(other);
    }

    public bool IsLinkedTo(IFileEntry? other)
    {
        return _file.IsLinkedTo(other);
    }

    public bool IsSameFileAs(IFileEntry? other)
    {
        return _file.IsSameFileAs(other);
    }

    public bool IsSymlinkTo(IFileEntry? other)
    {
        return false;
    }

    public void ApplyFragmentCount(int fragmentCount)
    {
    }

    public void ApplyLastWriteTime(DateTime lastWriteTime)
    {
    }

    public void ApplyErrorCode(int errorCode)
    {
    }

    public uint ReadFileId()
    {
        return _file.ReadFileId();
    }

    public void ResetCache()
    {
        _file.ResetCache();
    }

    public void CopyFrom(IFileEntry other)
    {
        _file.CopyFrom(other);
    }

    public MediaInfoBase EnsureMetadata()
    {
        return _metadata ?? (_metadata = new FileMetadata(this));
    }

    public int GetLinkCount()
    {
        return -2;
    }

    /// <summary>
    /// Opens the archive entry for reading, unless it is longer than <paramref name="maxLength"/>.
    /// </summary>
    public Stream? OpenRead(int maxLength)
    {
        // The limit is checked against the underlying ContentLength, not against the entry size.
        // Null means the entry is too large to open.
        if (ContentLength > maxLength)
        {
            return null;
        }

        string entryPath = FolderInArchive + Name;
        return OperationScope.OpenEntry(ArchivePath, entryPath, maxLength);
    }

    public override int GetHashCode()
    {
        // The hash is based on the fixed per-instance id, which matches the reference equality
        // below.
        return (int)InstanceId;
    }

    public override bool Equals(object? obj)
    {
        // Only the same instance is equal, so two wrappers of one file are never equal.
        return ReferenceEquals(this, obj);
    }

    public override string ToString()
    {
        return string.Format("{0}", Path);
    }
}
