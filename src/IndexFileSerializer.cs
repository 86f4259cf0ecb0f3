/*
 * Saves a list of duplicate candidates as a gzip-compressed XML index and loads such an index back
 * into a FileIndex. Saving gathers every distinct folder key, sorts the keys and writes them as a
 * table with prefix-shortened names. Archive folders are keyed as archive path and inner folder
 * joined by '|'. Each file element then refers to its folder by a 1-based hex ID. Loading rebuilds
 * that table, maps each row to a directory node, re-creates the entries from hex attributes and
 * regroups them into candidates by SHA hash or quick hash, while a background task prefetches
 * folders on known SSD drives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using WmiDriveInfo;

internal sealed class IndexFileSerializer
{
    /// <summary>
    /// Does nothing for a null or empty path. The folder table must be complete before any file
    /// element is written, because files refer to folders only by ID, so the candidates are walked
    /// twice with identical key rules.
    /// </summary>
    public static void SaveIndex(string path, List<Candidate> candidates)
    {
        if (StringExtensions.IsNullOrEmpty(path)) { return; }
        var culture = System.Globalization.CultureInfo.InvariantCulture;
        // The 0 stored per key is a placeholder until IDs are assigned after sorting; the list
        // keeps each key once for that sort.
        var directoryIds = new Dictionary<string, int>(256);
        var directories = new List<string>(256);
        foreach (var candidate in candidates)
        {
            foreach (IFileEntry entry in candidate)
            {
                var folder = entry.Folder.ToString();
                if (entry.IsInArchive)
                {
                    // This archive key must match the one built in the second loop, or the ID
                    // lookup there fails.
                    var archived = (DelegatingFileInfo)entry;
                    folder = archived.ArchivePath + "|" + archived.FolderInArchive;
                }
                if (!directoryIds.ContainsKey(folder))
                {
                    directoryIds[folder] = 0;
                    directories.Add(folder);
                }
                // The parent folder is registered too, because the second loop looks up its ID and
                // a missing key would throw KeyNotFoundException.
                if (entry.Folder.IsNested)
                {
                    var parentFolder = entry.ParentFolder.ToString();
                    if (!directoryIds.ContainsKey(parentFolder))
                    {
                        directoryIds[parentFolder] = 0;
                        directories.Add(parentFolder);
                    }
                }
            }
        }
        // Sorting brings folders with shared prefixes together, giving the shortening below more
        // hits; since it compares only with the previous row, the loader decodes correctly in any
        // order.
        directories.Sort();
        // The whole XML is built in memory, so the target file is only created, and any existing
        // one replaced, once the document is complete.
        using (var buffer = new MemoryStream())
        {
            using (var writer = new XmlTextWriter(buffer, System.Text.Encoding.UTF8))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement(ResourceLookup.GetString(10));
                writer.WriteAttributeString(ResourceLookup.GetString(11), ResourceLookup.GetString(12));
                writer.WriteStartElement(ResourceLookup.GetString(13));
                var previous = ResourceLookup.GetString(14);
                for (int position = 0; position < directories.Count; position++)
                {
                    writer.WriteStartElement("d");
                    var name = directories[position];
                    // A name that continues the previous row after a backslash is stored as '.'
                    // plus the remainder: after "C:\Data", "C:\Data\Sub" becomes ".\Sub".
                    if (name.Length > previous.Length && name.StartsWith(previous, StringComparison.Ordinal) && name[previous.Length] == '\\') { name = "." + name.Substring(previous.Length); }
                    writer.WriteAttributeString("n", name);
                    writer.WriteEndElement();
                    // IDs start at 1 in sorted order, leaving 0 for the root slot the loader
                    // fills; the next comparison uses the full name, not the shortened one.
                    directoryIds[directories[position]] = position + 1;
                    previous = directories[position];
                }
                writer.WriteEndElement();
                writer.WriteStartElement(ResourceLookup.GetString(15));
                foreach (var candidate in candidates)
                {
                    foreach (IFileEntry entry in candidate)
                    {
                        writer.WriteStartElement("f");
                        writer.WriteAttributeString("n", entry.Name);
                        var folder = entry.Folder.ToString();
                        if (entry.IsInArchive)
                        {
                            var archived = (DelegatingFileInfo)entry;
                            folder = archived.ArchivePath + "|" + archived.FolderInArchive;
                            writer.WriteAttributeString(ResourceLookup.GetString(16), "1");
                        }
                        writer.WriteAttributeString("d", directoryIds[folder].ToString("X", culture));
                        if (entry.IsProtected) { writer.WriteAttributeString(ResourceLookup.GetString(17), "1"); }
                        if (entry.Folder.IsNested)
                        {
                            writer.WriteAttributeString(ResourceLookup.GetString(18), directoryIds[entry.ParentFolder.ToString()].ToString("X", culture));
                        }
                        // Size, CRC, link count and error code are left out at their usual values;
                        // the loader's defaults of 0, 1 and 0 for size, count and error code
                        // restore them.
                        if (entry.ContentLength > 0) { writer.WriteAttributeString("s", entry.ContentLength.ToString("X", culture)); }
                        if (entry.Crc != 0) { writer.WriteAttributeString(ResourceLookup.GetString(19), entry.Crc.ToString("X", culture)); }
                        // A negative hash is written as two's-complement digits, e.g. -1 as
                        // FFFFFFFF, which GetHexInt parses back to -1.
                        writer.WriteAttributeString(ResourceLookup.GetString(20), entry.QuickHash.ToString("X", culture));
                        // Only the tick count is kept; the loader rebuilds a DateTime of
                        // unspecified kind from it.
                        writer.WriteAttributeString(ResourceLookup.GetString(21), entry.LastWriteTime.Ticks.ToString("X", culture));
                        if (entry.LinkCount != 1) { writer.WriteAttributeString(ResourceLookup.GetString(22), entry.LinkCount.ToString("X", culture)); }
                        if (entry.ErrorCode != 0) { writer.WriteAttributeString(ResourceLookup.GetString(23), entry.ErrorCode.ToString("X", culture)); }
                        if (entry.Metadata != null)
                        {
                            // Presence of this attribute is what makes the loader attach metadata
                            // again.
                            writer.WriteAttributeString(ResourceLookup.GetString(24), entry.ShaHash.ToString("X", culture));
                        }
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();

                // The gzip stream leaves the file stream open; the outer using closes the file
                // after the compressed data has been flushed.
                using (var file = new FileStream(path, FileMode.Create))
                {
                    using (var zip = new GZipStream(file, CompressionMode.Compress, true))
                    {
                        buffer.WriteTo(zip);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Any failure, such as a missing file, bad gzip data or malformed XML, is logged with the path
    /// and rethrown unchanged. Null comes back when ParseIndex finds no usable index.
    /// </summary>
    public static FileIndex? LoadIndex(string path, StatusReporter status)
    {
        try
        {
            using (var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (var zip = new GZipStream(file, CompressionMode.Decompress, true))
                {
                    return ParseIndex(zip, status);
                }
            }
        }
        catch (Exception ex)
        {
            AppLog.LogError(ResourceLookup.GetString(3) + ex.Message + ResourceLookup.GetString(25) + path);
            throw;
        }
    }


    /// <summary>
    /// Works in passes: version check, folder table, folder-to-node mapping, then file entries.
    /// Returns null for a missing root, a newer file version or no folder node list.
    /// </summary>
    private static FileIndex? ParseIndex(Stream stream, StatusReporter status)
    {
        AppLog.TraceMessage(ResourceLookup.GetString(26));
        FileIndex? index = null;
        // With no resolver, no external resources are fetched while the document loads.
        var document = new XmlDocument { XmlResolver = null };
        document.Load(stream);
        var root = document.DocumentElement;
        if (root == null) { return null; }
        if (root.Attributes[ResourceLookup.GetString(11)] != null)
        {
            // A malformed version string throws here and reaches the catch in LoadIndex.
            if (new Version(StringExtensions.ToStringSafe(root.Attributes[ResourceLookup.GetString(11)]?.Value)) > Assembly.GetExecutingAssembly().GetName().Version)
            {
                MessageBox.Show(StringTable.Message097);
                return null;
            }
        }
        var directoryNodes = root.SelectNodes(ResourceLookup.GetString(27));
        if (directoryNodes == null) { return null; }
        IList<string> ssdDrives = WmiDriveInfoLoader.GetKnownSsdDriveLetters();
        // Slot 0 is an empty placeholder so list positions equal the 1-based IDs in file elements.
        var directories = new List<string>(directoryNodes.Count + 1) { string.Empty };
        AppLog.TraceMessage(ResourceLookup.GetString(28));

        foreach (var directoryElement in directoryNodes.OfType<XmlElement>())
        {
            var name = GetAttributeValue(directoryElement.Attributes["n"]);
            if (StringExtensions.HasValue(name))
            {
                if (name.StartsWith(ResourceLookup.GetString(29), StringComparison.Ordinal))
                {
                    // Undoes the shortening by replacing the first character with the previous
                    // full path: ".\Sub" after "C:\Data" gives "C:\Data\Sub". An empty name
                    // rejects the whole file.
                    name = directories.Last() + name.Substring(1);
                }
                directories.Add(name);
            }
            else
            {
                throw new InvalidDataException();
            }
        }
        // Fire-and-forget: prefetch errors are swallowed and never fail the load. The task reads
        // the directories list concurrently with parsing, so that list must not be changed after
        // this point.
        Task.Run(() =>
        {
            _ = Parallel.For(1, directories.Count, directoryPosition =>
            {
                try
                {
                    var directory = directories[directoryPosition];
                    if (ssdDrives.Any(drive => directory.StartsWith(drive)))
                        ArchiveReader.Prefetch(directory, true);
                }
                catch (Exception) { }
            });
        });

        var tree = new DirectoryTree
        {
            IsVirtual = true
        };
        var archiveNodes = new Dictionary<string, DirectoryNode>();
        // nodes[i] is the node for folder ID i; slot 0 is the root, used when a folder ID fails to
        // parse.
        var nodes = new DirectoryNode[directories.Count];
        nodes[0] = DirectoryNode.Root;
        AppLog.TraceMessage(ResourceLookup.GetString(30));

        for (int position = 1; position < directories.Count; position++)
        {
            var directoryPath = directories[position];
            // Plain paths go into the virtual tree; keys with '|' name a folder inside an archive
            // and are resolved from archive path and inner path, once per key.
            if (!directoryPath.Contains('|'))
            {
                nodes[position] = tree.GetOrAddDirectory(directoryPath);
                continue;
            }
            var parts = directoryPath.Split('|');
            if (archiveNodes.TryGetValue(directoryPath, out var existing))
            {
                nodes[position] = existing;
                continue;
            }
            var innerPath = parts.ElementAtOrDefault(1) ?? string.Empty;
            archiveNodes[directoryPath] = nodes[position] = DelegatingFileInfo.ResolveLocation(parts.First(), innerPath);
        }

        var fileNodes = root.SelectNodes(ResourceLookup.GetString(31));
        if (fileNodes != null)
        {
            AppLog.TraceMessage(ResourceLookup.GetString(32));
            var names = new Dictionary<string, string>(fileNodes.Count * 3 / 4);
            var entries = new List<IFileEntry>();
            // E.g. 400 file elements give 0.25 percent per kept entry; dropped entries do not
            // advance the progress value.
            var percentPerFile = 100f / fileNodes.Count;
            index = new FileIndex(fileNodes.Count / 4);
            foreach (var fileElement in fileNodes.OfType<XmlElement>())
            {
                var inArchive = GetAttributeValue(fileElement.Attributes[ResourceLookup.GetString(16)]) == "1";
                // A SHA is attached below whenever its attribute is there, negative values included.
                var sha = GetHexInt(fileElement.Attributes[ResourceLookup.GetString(24)], -1);
                IFileEntry entry = new FileEntry
                {
                    Name = GetAttributeValue(fileElement.Attributes["n"])
                };
                entry.Name = InternName(entry.Name, names);
                var attribute = fileElement.Attributes["d"];
                if (attribute != null)
                {
                    // An ID past the table, or a negative one such as FFFFFFFF, throws
                    // IndexOutOfRangeException.
                    var directoryIndex = GetHexInt(attribute, 0);
                    if (!inArchive)
                    {
                        entry.Folder = nodes[directoryIndex];
                    }
                    else
                    {
                        // The entry is swapped for a wrapper, and the folder is set on that
                        // wrapper before LoadKey runs.
                        var archived = new DelegatingFileInfo(entry);
                        entry = archived;
                        entry.Folder = nodes[directoryIndex];
                        archived.LoadKey();
                    }
                }
                if (fileElement.Attributes[ResourceLookup.GetString(24)] != null)
                {
                    entry.EnsureMetadata().ShaHash = sha;
                }
                entry.ContentLength = GetHexLong(fileElement.Attributes["s"], 0);
                entry.QuickHash = GetHexInt(fileElement.Attributes[ResourceLookup.GetString(20)], 0);
                attribute = fileElement.Attributes[ResourceLookup.GetString(19)];
                // A CRC above int.MaxValue parses as a negative int and the cast restores its
                // bits: FFFFFFFF gives -1, then 4294967295.
                if (attribute != null) { entry.Crc = (uint)GetHexInt(attribute, 0); }
                entry.ApplyFragmentCount(GetHexInt(fileElement.Attributes[ResourceLookup.GetString(22)], 1));
                entry.ApplyLastWriteTime(new DateTime(GetHexLong(fileElement.Attributes[ResourceLookup.GetString(21)], 0)));
                entry.ApplyErrorCode(GetHexInt(fileElement.Attributes[ResourceLookup.GetString(23)], 0));
                // Entries with an empty name or an ignored folder are parsed but not kept.
                if (!StringExtensions.IsNullOrEmpty(entry.Name) && !entry.Folder.IsIgnored)
                {
                    entries.Add(entry);
                    status.Percent = entries.Count * percentPerFile;
                }
            }

            AppLog.TraceFormat(ResourceLookup.GetString(33), entries.Count);
            AppLog.TraceMessage(ResourceLookup.GetString(34));
            // Each kept entry lands in exactly one group: by SHA hash when it has metadata,
            // otherwise by quick hash; every group, even of one file, becomes a Candidate.
            foreach (var group in entries.Where(item => item.HasMetadata).ToLookup(item => item.ShaHash))
            {
                index.Add(new Candidate(group, null));
            }
            foreach (var group in entries.Where(item => !item.HasMetadata).ToLookup(item => item.QuickHash))
            {
                index.Add(new Candidate(group, null));
            }
            AppLog.TraceFormat(ResourceLookup.GetString(35), index.Count);
        }
        AppLog.TraceMessage(ResourceLookup.GetString(36));
        return index;
    }

    /// <summary>
    /// Returns the first string stored for equal text, so repeated file names share one instance.
    /// </summary>
    private static string InternName(string name, Dictionary<string, string> names)
    {
        if (names.TryGetValue(name, out var result))
        {
            return result;
        }
        result = name;
        names[name] = name;
        return result;
    }

    public static string GetAttributeValue(XmlAttribute? attribute) => attribute?.Value ?? string.Empty;

    /// <summary>
    /// HexNumber takes bare hex digits with optional surrounding whitespace, no sign or 0x prefix;
    /// a missing attribute, empty text or overflow past eight digits yields defaultValue.
    /// </summary>
    public static int GetHexInt(XmlAttribute? attribute, int defaultValue) => !int.TryParse(attribute?.Value ?? string.Empty, System.Globalization.NumberStyles.HexNumber, null, out var value) ? defaultValue : value;

    public static long GetHexLong(XmlAttribute? attribute, long defaultValue) => !long.TryParse(attribute?.Value ?? string.Empty, System.Globalization.NumberStyles.HexNumber, null, out var value) ? defaultValue : value;
}
