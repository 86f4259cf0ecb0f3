/// <summary>
/// A file entry inside an archive.
/// </summary>
internal interface LinkedFileEntry
{
    /// <summary>Archive file path without braces.</summary>
    string ArchivePath { get; }

    /// <summary>Folder inside the archive, to which the entry name is appended.</summary>
    string FolderInArchive { get; }
}
