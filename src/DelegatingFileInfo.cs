using System;
using System.Diagnostics;
using System.IO;
#nullable enable

/// <summary>
/// Represents a file entry inside an archive that forwards most data to an underlying file entry.
/// </summary>
internal sealed partial class DelegatingFileInfo : FileEntry3, LinkedFileEntry
{
    /// <summary>
    /// Characters that enclose an archive key.
    /// </summary>
    public static readonly char[] BraceChars = { '{', '}' };

    /// <summary>
    /// This file's underlying entry.
    /// </summary>
    private readonly FileEntry3 _file;

    /// <summary>
    /// The file index.
    /// </summary>
    private readonly uint _fileIndex;

    /// <summary>
    /// Null until EnsureFragments runs. Until then Priority reads 0 and writes to it are dropped.
    /// </summary>
    private FileMetadata? _metadata;

    /// <summary>
    /// Last write time of the archive entry.
    /// </summary>
    private DateTime _lastWriteTime;

    /// <summary>
    /// Length of the archive entry.
    /// </summary>
    private long _length;

    private FileState _hashKind;

    private string _bareKey = string.Empty;

    private string _rawKey = string.Empty;

    /// <summary>
    /// The file index of the file.
    /// </summary>
    public uint FileId => _fileIndex;

    public string Name
    {
        get => _file.Name;
        set => _file.Name = value;
    }

    public string ContainerPath => _file.ContainerPath;

    public string Extension => _file.Extension;

    public DirectoryNode RootLocation
    {
        get => _file.RootLocation;
        set => _file.RootLocation = value;
    }

    public DirectoryNode ParentLocation => _file.ParentLocation;

    public DirectoryNode AltLocation => _file.AltLocation;

    public DirectoryNode LocationRef => _file.LocationRef;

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

    public int ExtraFlags
    {
        get => _file.ExtraFlags;
        set => _file.ExtraFlags = value;
    }

    public int Priority
    {
        get => _metadata?.Priority ?? 0;
        set
        {
            // Without metadata the value is discarded, so call EnsureFragments first if the
            // priority must stick.
            if (_metadata != null)
            {
                _metadata.Priority = value;
            }
        }
    }

    public int HashSeed => 0;

    public string Suffix => string.Empty;

    public FileId Key => GetKey();

    public FileId GetKey()
    {
        // FileId is drawn for each wrapper instance. Two wrappers of the same file in the same
        // location therefore get different keys.
        return new FileId(FileId, LocationRef.Id);
    }

    /// <summary>
    /// Gets or sets the last time this file was written to.
    /// </summary>
    public DateTime LastWriteTime
    {
        get => _lastWriteTime;
        set => _lastWriteTime = value;
    }

    public bool IsHidden
    {
        get => _file.IsHidden;
        set => _file.IsHidden = value;
    }

    public bool IsArchived
    {
        get => _file.IsArchived;
        set => _file.IsArchived = value;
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

    public bool IsValid
    {
        get => _file.IsValid;
        set => _file.IsValid = value;
    }

    public bool IsSparse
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

    public bool IsAccessible
    {
        get => true;
        set
        {
        }
    }

    public bool IsSymbolicLink
    {
        get => _file.IsSymbolicLink;
        set => _file.IsSymbolicLink = value;
    }

    public bool IsRegular => _file.IsRegular;

    /// <summary>
    /// This is always true, so GetPathOrEmpty and GetNameOrEmpty return the keys for every wrapper,
    /// even when the keys are empty.
    /// </summary>
    public bool IsExisting => true;

    public int FragmentTotal => _file.FragmentTotal;

    /// <summary>
    /// Gets or sets the length of the archive entry in bytes.
    /// </summary>
    public long Length
    {
        get => _length;
        set => _length = value;
    }

    public FileVersionInfo VersionInfo => _file.VersionInfo;

    /// <summary>
    /// Gets the archive key without braces.
    /// </summary>
    public string BareKey
    {
        get => _bareKey;
        private set => _bareKey = value;
    }

    /// <summary>
    /// Gets the archive key enclosed in braces.
    /// </summary>
    public string BracedKey => string.Concat(BraceChars[0].ToString(), BareKey, BraceChars[1].ToString());

    /// <summary>
    /// Gets the full path of the containing directory node.
    /// </summary>
    public string RawKey
    {
        get => _rawKey;
        private set => _rawKey = value;
    }

    public bool HasValidKey => FileAttributeHelper.IsValidKey(BareKey);

    public int UnknownCount => -1;

    public FileState HashKind
    {
        get => _hashKind;
        set => _hashKind = value;
    }

    public MediaInfoBase? Fragments => _metadata;

    public bool HasFragments => _metadata != null;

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
    public DelegatingFileInfo(FileEntry3 file)
    {
        _file = file;

        // Each wrapper takes a fresh id at construction and never reuses the id of the wrapped
        // entry.
        _fileIndex = FileEntry.GetNextId();

        // Keys are set only when the root location lies in an archive. Otherwise BareKey and
        // RawKey stay empty.
        LoadKey();
    }

    /// <summary>
    /// Reads the archive keys from the root location of the underlying file.
    /// </summary>
    public void LoadKey()
    {
        if (_file.RootLocation.IsInArchive)
        {
            var (bareKey, rawKey) = SplitKey(_file.RootLocation);
            BareKey = bareKey;
            RawKey = rawKey;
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
            // RawKey keeps the full node path, and later code appends Name to it with no
            // separator.
            bareKey = directory.GetArchiveRoot().FullPath.Trim(BraceChars);
            rawKey = directory.FullPath;
        }

        return (bareKey, rawKey);
    }

    public static DirectoryNode ResolveLocation(string key, string path)
    {
        // This builds the same "{key}" form as BracedKey, so a key from SplitKey maps back to its
        // braced root.
        string bracedKey = string.Concat(BraceChars[0].ToString(), key, BraceChars[1].ToString());
        return DirectoryNode2.Instance.GetOrCreate(bracedKey, path);
    }

    public static bool IsBracedKey(string value)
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
        if (Length > 0)
        {
            return;
        }

        string entryPath = RawKey + Name;
        var entryInfo = OperationScope.GetEntryInfo(BareKey, entryPath);
        // A null lookup leaves every field as it was.
        if (entryInfo != null)
        {
            // Only the ReadOnly and System bits are taken from the entry. They are written through
            // to the underlying entry, while Length and LastWriteTime stay on this wrapper.
            FileAttributes attributes = (FileAttributes)entryInfo.Attributes;
            IsReadOnly = (attributes & FileAttributes.ReadOnly) != 0;
            IsSystem = (attributes & FileAttributes.System) != 0;
            IsValid = true;
            Length = entryInfo.Length;
            LastWriteTime = entryInfo.LastWriteTime.DateTime;
        }
    }

    public bool CompareKey(FileEntry3? other)
    {
        return _file.CompareKey(other);
    }

    public bool IsSameKeyAs(FileEntry3? other)
    {
        return _file.IsSameKeyAs(other);
    }

    public bool ContainsEntry(FileEntry3? other)
    {
        return _file.ContainsEntry(other);
    }

    public bool IsChildOf(FileEntry3? other)
    {
        return _file.IsChildOf(other);
    }

    public bool IsSymlinkTo(FileEntry3? other)
    {
        return false;
    }

    public void ApplyFragmentCount(int fragmentCount)
    {
    }

    public void ApplyLastWriteTime(DateTime lastWriteTime)
    {
    }

    public void ApplyPriority(int priority)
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

    public void CopyFrom(FileEntry3 other)
    {
        _file.CopyFrom(other);
    }

    public MediaInfoBase EnsureFragments()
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
        // The limit is checked against the underlying ContentLength, not against the entry Length.
        // Null means the entry is too large to open.
        if (ContentLength > maxLength)
        {
            return null;
        }

        string entryPath = RawKey + Name;
        return OperationScope.OpenEntry(BareKey, entryPath, maxLength);
    }

    public override int GetHashCode()
    {
        // The hash is based on the fixed per-instance id, which matches the reference equality
        // below.
        return (int)FileId;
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
