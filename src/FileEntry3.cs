using System;
using System.Diagnostics;

/// <summary>
/// The scan record of one file. The member names follow <see cref="DelegatingFileInfo"/>; several of
/// them are misleading (IsHidden is the "marked for the operation" flag, IsArchived the reference
/// file of a group, IsSparse "is a symbolic link", IsSymbolicLink "was deleted", IsExisting "lies in
/// an archive"). The other names callers use are aliases in <see cref="FileEntry3Aliases"/>.
/// </summary>
internal interface FileEntry3
{
    /// <summary>Per-instance id (image cache key, hash code).</summary>
    uint FileId { get; }

    /// <summary>File name without folder.</summary>
    string Name { get; set; }

    /// <summary>Path text of the containing folder.</summary>
    string ContainerPath { get; }

    /// <summary>File extension with the dot.</summary>
    string Extension { get; }

    /// <summary>The containing folder.</summary>
    DirectoryNode RootLocation { get; set; }

    /// <summary>The parent of the containing folder (the folder itself at the top).</summary>
    DirectoryNode ParentLocation { get; }

    /// <summary>The containing folder, as seen by the parallel link pass.</summary>
    DirectoryNode AltLocation { get; }

    /// <summary>The drive (volume root) node of the file.</summary>
    DirectoryNode LocationRef { get; }

    /// <summary>Full path, used for I/O and logs.</summary>
    FilePath Path { get; }

    /// <summary>Path with symbolic links in the folder part resolved; used to create and break links.</summary>
    FilePath NormalizedPath { get; }

    /// <summary>Logical length of the content.</summary>
    long ContentLength { get; set; }

    /// <summary>Bytes allocated on disk.</summary>
    long AllocatedSize { get; }

    /// <summary>Hard-link group id (0 = none).</summary>
    uint LinkId { get; set; }

    /// <summary>Quick hash: the fallback group key.</summary>
    int ExtraFlags { get; set; }

    /// <summary>SHA hash key, kept in the metadata object (0 without it).</summary>
    int Priority { get; set; }

    /// <summary>Physical identity of the file (inode and volume).</summary>
    FileId Key { get; }

    DateTime LastWriteTime { get; set; }

    /// <summary>Marked for the running operation; cleared once handled.</summary>
    bool IsHidden { get; set; }

    /// <summary>The reference file of its group (kept; links point to it).</summary>
    bool IsArchived { get; set; }

    bool IsEncrypted { get; set; }

    bool IsReadOnly { get; set; }

    bool IsSystem { get; set; }

    bool IsDirectory { get; }

    /// <summary>Stats were read successfully; such files are not compressed again.</summary>
    bool IsValid { get; set; }

    /// <summary>The entry is a symbolic link.</summary>
    bool IsSparse { get; set; }

    bool IsCompressed { get; set; }

    bool IsOffline { get; set; }

    /// <summary>Compression was judged useless for this file.</summary>
    bool IsAccessible { get; set; }

    /// <summary>The file was deleted.</summary>
    bool IsSymbolicLink { get; set; }

    /// <summary>The file cannot be opened for writing (locked or access denied).</summary>
    bool IsRegular { get; }

    /// <summary>The entry lies inside an archive.</summary>
    bool IsExisting { get; }

    int FragmentTotal { get; }

    /// <summary>Size on disk (drops after compression).</summary>
    long Length { get; set; }

    FileVersionInfo VersionInfo { get; }

    /// <summary>The file can take part in a link operation.</summary>
    bool HasValidKey { get; }

    /// <summary>Current hard-link count.</summary>
    int UnknownCount { get; }

    MediaInfoBase Fragments { get; }

    /// <summary>A metadata object (holding the SHA key) exists.</summary>
    bool HasFragments { get; }

    uint Crc { get; set; }

    int ErrorCode { get; }

    bool IsExcluded { get; set; }

    int SizeGroupIndex { get; set; }

    int LengthGroupIndex { get; set; }

    /// <summary>Reads the file's stats when not loaded yet (always with force).</summary>
    void RefreshStats(bool force);

    /// <summary>Same physical file (same key).</summary>
    bool CompareKey(FileEntry3 other);

    /// <summary>Same path.</summary>
    bool IsSameKeyAs(FileEntry3 other);

    /// <summary>This entry shares its data with other or is a symbolic link to it.</summary>
    bool ContainsEntry(FileEntry3 other);

    /// <summary>Already the same file as other (hard link of it or the same path).</summary>
    bool IsChildOf(FileEntry3 other);

    void ApplyFragmentCount(int fragmentCount);

    void ApplyLastWriteTime(DateTime lastWriteTime);

    void ApplyPriority(int priority);

    /// <summary>Reads the physical file id again (after a link was made) and returns its low part.</summary>
    uint ReadFileId();

    void ResetCache();

    /// <summary>Copies stats and link info from a sibling.</summary>
    void CopyFrom(FileEntry3 other);

    MediaInfoBase EnsureFragments();

    int GetLinkCount();
}

/// <summary>
/// The other names callers use for <see cref="FileEntry3"/> members.
/// </summary>
internal static class FileEntry3Aliases
{
    extension(FileEntry3 f)
    {
        public string mno { get => f.Name; set => f.Name = value; }
        public string FileName => f.Name;
        public string DisplayName => f.ToString();
        public string mnq => f.Extension;
        public DirectoryNode mnr { get => f.RootLocation; set => f.RootLocation = value; }
        public DirectoryNode Folder { get => f.RootLocation; set => f.RootLocation = value; }
        public DirectoryNode Parent => f.RootLocation;
        public DirectoryNode Directory => f.RootLocation;
        public DirectoryNode mns => f.ParentLocation;
        public DirectoryNode ParentFolder => f.ParentLocation;
        public DirectoryNode mnt => f.AltLocation;
        public DirectoryNode mnu => f.LocationRef;
        public DirectoryNode VolumeNode => f.LocationRef;
        public FilePath mnv => f.Path;
        public FilePath FilePath => f.Path;
        public FilePath FullPath => f.Path;
        public FilePath mnw => f.NormalizedPath;
        public FilePath AlternatePath => f.NormalizedPath;
        public long mnx => f.ContentLength;
        public long Size { get => f.ContentLength; set => f.ContentLength = value; }
        public uint mnz { get => f.LinkId; set => f.LinkId = value; }
        public int moa => f.ExtraFlags;
        public int QuickHash { get => f.ExtraFlags; set => f.ExtraFlags = value; }
        public int mob => f.Priority;
        public int ShaHash => f.Priority;
        public FileId Context => f.Key;
        public bool mof { get => f.IsHidden; set => f.IsHidden = value; }
        public bool mog { get => f.IsArchived; set => f.IsArchived = value; }
        public bool moi => f.IsReadOnly;
        public bool moj => f.IsSystem;
        public bool mol => f.IsValid;
        public bool mom { get => f.IsSparse; set => f.IsSparse = value; }
        public bool IsLink => f.IsSparse;
        public bool mop { get => f.IsAccessible; set => f.IsAccessible = value; }
        public bool moq { get => f.IsSymbolicLink; set => f.IsSymbolicLink = value; }
        public bool mor => f.IsRegular;
        public bool mos => f.IsExisting;
        public bool IsInArchive => f.IsExisting;
        public bool IsVirtual => f.IsExisting;
        public bool IsRemote => f.IsExisting;
        public long mou => f.Length;
        public bool mow => f.HasValidKey;
        public int mox => f.UnknownCount;
        public int LinkCount => f.UnknownCount;
        public bool mpb => f.HasFragments;
        public bool HasSha => f.HasFragments;
        public uint Checksum => f.Crc;
        public int Id => (int)f.FileId;
        public void __nebca61ac29d12b45f9c46545() => f.ResetCache();
    }
}
