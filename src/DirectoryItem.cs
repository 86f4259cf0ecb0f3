/*
 * Holds one file-system entry as fixed values: name, containing directory node, size in bytes and
 * a symlink flag. Equality and hashing rest on name, directory and size only.
 */
using System;
#nullable enable

/// <summary>
/// Information about a file entry from a file system.
/// </summary>
internal sealed class DirectoryItem : IEquatable<DirectoryItem>
{
    private readonly string _fileName;
    private readonly DirectoryNode _directoryReference;
    private readonly long _lengthInBytes;

    public string Name => _fileName;
    public DirectoryNode Directory => _directoryReference;
    public long Size => _lengthInBytes;
    public bool IsSymlink { get; }

    public DirectoryItem(string name, DirectoryNode dir, long size, bool isSymlink = false)
    {
        _fileName = name;
        _directoryReference = dir;
        _lengthInBytes = size;
        IsSymlink = isSymlink;
    }

    public override string ToString()
    {
        return string.Format("{0}, {1}: {2}, {3}: {4}", Directory.ResolveFullPath(Name), "Size", Size, "IsSymlink", IsSymlink);
    }

    /// <summary>
    /// IsSymlink is not compared, so two items differing only in that flag are equal.
    /// </summary>
    public bool Equals(DirectoryItem? other) => other is not null && (ReferenceEquals(this, other) || Size == other.Size && _fileName == other.Name && _directoryReference.Equals(other._directoryReference));

    public override bool Equals(object? obj) => ReferenceEquals(this, obj) || obj is DirectoryItem other && Equals(other);

    public override int GetHashCode()
    {
        // Mixes the name, directory and size hashes with the multiplier 397, using the same three
        // fields as Equals so equal items hash alike.
        return (_fileName.GetHashCode() * 397 ^ Directory.GetHashCode()) * 397 ^ Size.GetHashCode();
    }
}
