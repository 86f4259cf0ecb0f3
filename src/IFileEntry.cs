using System;
using System.Diagnostics;

/// <summary>
/// The scan record of one file: a file on disk (<see cref="FileEntry"/>) or an entry inside an
/// archive (<see cref="DelegatingFileInfo"/>).
/// </summary>
internal interface IFileEntry
{
    /// <summary>Per-instance id (image cache key, hash code).</summary>
    uint InstanceId { get; }

    /// <summary>File name without folder.</summary>
    string Name { get; set; }

    /// <summary>Path text of the containing folder.</summary>
    string ContainerPath { get; }

    /// <summary>File extension with the dot.</summary>
    string Extension { get; }

    /// <summary>The containing folder.</summary>
    DirectoryNode Folder { get; set; }

    /// <summary>The parent of the containing folder (the folder itself at the top).</summary>
    DirectoryNode ParentFolder { get; }

    /// <summary>The drive (volume root) node of the file.</summary>
    DirectoryNode VolumeNode { get; }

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
    int QuickHash { get; set; }

    /// <summary>SHA hash key, kept in the metadata object (0 without it).</summary>
    int ShaHash { get; set; }

    /// <summary>Physical identity of the file (inode and volume).</summary>
    FileId Key { get; }

    DateTime LastWriteTime { get; set; }

    /// <summary>Marked for the running operation; cleared once handled.</summary>
    bool IsMarked { get; set; }

    /// <summary>The reference file of its group (kept; links point to it).</summary>
    bool IsKept { get; set; }

    bool IsEncrypted { get; set; }

    bool IsReadOnly { get; set; }

    bool IsSystem { get; set; }

    bool IsDirectory { get; }

    /// <summary>Stats were read successfully; such files are not compressed again.</summary>
    bool StatsLoaded { get; set; }

    /// <summary>The entry is a symbolic link.</summary>
    bool IsSymbolicLink { get; set; }

    bool IsCompressed { get; set; }

    bool IsOffline { get; set; }

    /// <summary>Compression was judged useless for this file.</summary>
    bool CompressionSkipped { get; set; }

    /// <summary>The file was deleted.</summary>
    bool IsDeleted { get; set; }

    /// <summary>The file cannot be opened for writing (locked or access denied).</summary>
    bool IsWriteDenied { get; }

    /// <summary>The entry lies inside an archive.</summary>
    bool IsInArchive { get; }

    int FragmentCount { get; }

    /// <summary>Size on disk (drops after compression).</summary>
    long SizeOnDisk { get; set; }

    FileVersionInfo VersionInfo { get; }

    /// <summary>The file can take part in a link operation.</summary>
    bool HasValidKey { get; }

    /// <summary>Current hard-link count.</summary>
    int LinkCount { get; }

    MediaInfoBase Metadata { get; }

    /// <summary>A metadata object (holding the SHA key) exists.</summary>
    bool HasMetadata { get; }

    uint Crc { get; set; }

    int ErrorCode { get; }

    bool IsProtected { get; set; }

    int SizeGroupIndex { get; set; }

    int LengthGroupIndex { get; set; }

    /// <summary>Reads the file's stats when not loaded yet (always with force).</summary>
    void RefreshStats(bool force);

    /// <summary>Same physical file (same key).</summary>
    bool HasSameKey(IFileEntry other);

    /// <summary>Same path.</summary>
    bool IsSamePathAs(IFileEntry other);

    /// <summary>This entry shares its data with other or is a symbolic link to it.</summary>
    bool IsLinkedTo(IFileEntry other);

    /// <summary>Already the same file as other (hard link of it or the same path).</summary>
    bool IsSameFileAs(IFileEntry other);

    void ApplyFragmentCount(int fragmentCount);

    void ApplyLastWriteTime(DateTime lastWriteTime);

    void ApplyErrorCode(int errorCode);

    /// <summary>Reads the physical file id again (after a link was made) and returns its low part.</summary>
    uint ReadFileId();

    void ResetCache();

    /// <summary>Copies stats and link info from a sibling.</summary>
    void CopyFrom(IFileEntry other);

    MediaInfoBase EnsureMetadata();

    int GetLinkCount();
}
