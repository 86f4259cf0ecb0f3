using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

/// <summary>
/// Keeps the zip archives of a loaded index open for reading their entries, one per archive path.
/// <see cref="CloseArchives"/> closes them all before an archive is rewritten; the next read opens it again.
/// </summary>
internal static class OperationScope
{
    /// <summary>
    /// What a zip entry tells about itself.
    /// </summary>
    public sealed class EntryInfo
    {
        /// <summary>
        /// The DOS attribute bits kept in the entry's external attributes.
        /// </summary>
        public int Attributes { get; set; }

        public long Length { get; set; }

        public DateTimeOffset LastWriteTime { get; set; }
    }

    private static readonly Dictionary<string, ZipArchive> OpenArchives = new Dictionary<string, ZipArchive>(StringComparer.Ordinal);

    /// <summary>
    /// The entry's attributes, length and time, or null when the archive has no such entry.
    /// </summary>
    public static EntryInfo GetEntryInfo(string archivePath, string entryPath)
    {
        lock (OpenArchives)
        {
            ZipArchiveEntry entry = GetArchive(archivePath).GetEntry(entryPath);
            return entry == null ? null : new EntryInfo { Attributes = entry.ExternalAttributes & 0xFF, Length = entry.Length, LastWriteTime = entry.LastWriteTime };
        }
    }

    /// <summary>
    /// The entry's data as a seekable in-memory copy, or null when the archive has no such entry or
    /// it is longer than <paramref name="maxLength"/>.
    /// </summary>
    public static Stream OpenEntry(string archivePath, string entryPath, int maxLength)
    {
        lock (OpenArchives)
        {
            ZipArchiveEntry entry = GetArchive(archivePath).GetEntry(entryPath);
            if (entry == null || entry.Length > maxLength)
            {
                return null;
            }

            MemoryStream copy = new MemoryStream((int)entry.Length);
            using (Stream stream = entry.Open())
            {
                stream.CopyTo(copy);
            }

            copy.Position = 0;
            return copy;
        }
    }

    /// <summary>
    /// Closes every cached archive.
    /// </summary>
    public static void CloseArchives()
    {
        lock (OpenArchives)
        {
            foreach (ZipArchive archive in OpenArchives.Values)
            {
                archive.Dispose();
            }

            OpenArchives.Clear();
        }
    }

    private static ZipArchive GetArchive(string archivePath)
    {
        if (!OpenArchives.TryGetValue(archivePath, out ZipArchive archive))
        {
            archive = new ZipArchive(new FileStream(archivePath, FileMode.Open, FileAccess.Read, FileShare.Read), ZipArchiveMode.Read, false);
            OpenArchives.Add(archivePath, archive);
        }

        return archive;
    }
}
