/// <summary>
/// A file entry inside an archive.
/// </summary>
internal interface LinkedFileEntry
{
    /// <summary>Archive file path without braces.</summary>
    string BareKey { get; }

    /// <summary>Folder inside the archive, to which the entry name is appended.</summary>
    string RawKey { get; }
}

/// <summary>
/// Other names callers use for <see cref="LinkedFileEntry"/> members.
/// </summary>
internal static class LinkedFileEntryAliases
{
    extension(LinkedFileEntry e)
    {
        public string ShortPath => e.BareKey;
        public string TargetDirectory => e.RawKey;
    }
}
