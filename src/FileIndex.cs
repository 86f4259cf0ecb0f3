using System.Collections.Generic;

/// <summary>
/// The duplicate groups of a scan or a loaded index.
/// </summary>
internal sealed class FileIndex : List<Candidate>
{
    public FileIndex(int capacity)
        : base(capacity)
    {
    }
}
