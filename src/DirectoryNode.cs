using System;
using System.IO;
using System.Linq;
using Mono.Unix;
using Mono.Unix.Native;
using WmiDriveInfo;

/// <summary>
/// A folder in the scanned tree. Drive data (volume, SSD, cluster size) is read from this machine
/// for the node's drive root: the nearest ancestor that is a mount point.
/// </summary>
internal class DirectoryNode : IComparable<DirectoryNode>, IComparable
{
    private readonly DirectoryTree _tree;
    private readonly DirectoryNode _archiveRoot;
    private long? _device;
    private bool? _isSsd;
    private long? _clusterSize;
    private DriveType? _driveType;

    /// <summary>
    /// The top of every tree; also the folder of entries whose folder is unknown.
    /// </summary>
    public static readonly DirectoryNode Root = new DirectoryNode(null, null, string.Empty, false);

    /// <summary>
    /// Creates a node. For an archive root (or a folder in one) <paramref name="inArchive"/> is set;
    /// the full path of a folder inside an archive is its path in the archive.
    /// </summary>
    public DirectoryNode(DirectoryTree tree, DirectoryNode parent, string fullPath, bool inArchive)
    {
        _tree = tree;
        Parent = parent;
        FullPath = fullPath;
        _archiveRoot = !inArchive ? null : parent?._archiveRoot ?? this;
    }

    public DirectoryNode Parent { get; }

    public string FullPath { get; }

    /// <summary>Folder lies under a folder that is scanned as well.</summary>
    public bool IsNested { get; set; }

    /// <summary>Folder is excluded from the results.</summary>
    public bool IsIgnored { get; set; }

    /// <summary>The tree was loaded from an index, not from the live file system.</summary>
    public bool IsVirtual => _tree?.IsVirtual ?? false;

    public bool IsInArchive => _archiveRoot != null;

    public DirectoryNode GetArchiveRoot() => _archiveRoot;

    /// <summary>Device number of the folder, 0 when it cannot be read.</summary>
    public long Device => _device ??= ReadDevice(FullPath);

    /// <summary>Volume identity (hard links need the same one).</summary>
    public string Id => GetRoot().Device.ToString();

    public string VolumeName => Id;

    /// <summary>The drive could not be read.</summary>
    public bool IsUnresolved => GetRoot().Device == 0;

    /// <summary>On the volume of the system root.</summary>
    public bool IsSystemVolume => !IsUnresolved && GetRoot().Device == ReadDevice("/");

    /// <summary>The drive root: the nearest ancestor (or this) on whose parent another device is mounted.</summary>
    public DirectoryNode GetRoot()
    {
        var node = this;
        while (node.Parent != null && node != node._archiveRoot && node.Parent.Device == node.Device)
            node = node.Parent;
        return node;
    }

    public string RootName => GetRoot().FullPath;

    public string GetRootPath() => RootName;

    /// <summary>The drive is a solid-state disk (parallel I/O pays off).</summary>
    public bool IsSolidState
    {
        get
        {
            var root = GetRoot();
            return root._isSsd ??= WmiDriveInfoLoader.GetKnownSsdDriveLetters().Contains(root.FullPath);
        }
    }

    /// <summary>Allocation unit of the drive in bytes (0 when unknown).</summary>
    public long ClusterSize
    {
        get
        {
            var root = GetRoot();
            return root._clusterSize ??= Syscall.statvfs(root.FullPath, out var info) == 0 ? (long)info.f_frsize : 0;
        }
    }

    public DriveType DriveType
    {
        get
        {
            var root = GetRoot();
            return root._driveType ??= DriveInfo.GetDrives().FirstOrDefault(d => d.Name == root.FullPath)?.DriveType ?? DriveType.Unknown;
        }
    }

    /// <summary>Attributes of the drive root folder.</summary>
    public ArchiveReader.AttributeFlags Attributes
    {
        get
        {
            var root = GetRoot();
            return System.IO.Directory.Exists(root.FullPath) ? (ArchiveReader.AttributeFlags)(int)File.GetAttributes(root.FullPath) : 0;
        }
    }

    /// <summary>Full path of the entry <paramref name="name"/> in this folder.</summary>
    public string ResolveFullPath(string name) => IsInArchive ? FullPath + name : Path.Combine(FullPath, name);

    public int CompareTo(DirectoryNode other) => string.CompareOrdinal(FullPath, other?.FullPath);

    int IComparable.CompareTo(object obj) => CompareTo(obj as DirectoryNode);

    public override string ToString() => FullPath;

    private static long ReadDevice(string path)
    {
        try
        {
            return new UnixFileInfo(path).Device;
        }
        catch (Exception)
        {
            return 0;
        }
    }
}
