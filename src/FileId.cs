/*
 * Identifies a file by its index and volume name, so two paths to the same file compare equal.
 * Equality and hashing use both parts.
 */
using System;

internal readonly struct FileId : IEquatable<FileId>
{
    public FileId(ArchiveReader.ByHandleFileInformation info, string volumeName)
    {
        VolumeName = string.Empty;
        // The low and high index halves from the handle information are merged into one 64-bit
        // value.
        FileIndex = ConversionExtensions.CombineToULong(info.FileIndexLow, info.FileIndexHigh);
        VolumeName = volumeName;
    }

    public FileId(ulong fileIndex, string volumeName)
    {
        VolumeName = string.Empty;
        FileIndex = fileIndex;
        VolumeName = volumeName;
    }

    public ulong FileIndex { get; }

    public string VolumeName { get; }

    public bool IsValid => !IsEmpty;

    /// <summary>
    /// An index of zero marks an empty id whatever the volume name, so Empty and default instances
    /// both test as empty.
    /// </summary>
    public bool IsEmpty => FileIndex == 0UL;

    public bool Equals(FileId other) => FileIndex == other.FileIndex && VolumeName == other.VolumeName;

    public override bool Equals(object obj) => obj is FileId key && Equals(key);

    public static bool operator ==(FileId left, FileId right) => left.Equals(right);

    public static bool operator !=(FileId left, FileId right) => !left.Equals(right);

    public override int GetHashCode() => FileIndex.GetHashCode() ^ VolumeName.GetHashCode();

    public override string ToString() => string.Format("{0}/{1}", FileIndex, VolumeName);

    /// <summary>
    /// Returns a default "empty" instance.
    /// </summary>
    public static FileId Empty => new FileId(0UL, string.Empty);
}
