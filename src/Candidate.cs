using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A duplicate group: the files that share one hash key.
/// </summary>
internal sealed class Candidate : List<IFileEntry>
{
    /// <summary>
    /// Builds a group of <paramref name="files"/>. The hash keys come from <paramref name="source"/>
    /// (the group it was taken from) when given, else from the first file.
    /// </summary>
    public Candidate(IEnumerable<IFileEntry> files, Candidate source)
        : base(files)
    {
        var first = this.FirstOrDefault();
        QuickHash = source?.QuickHash ?? first?.QuickHash ?? 0;
        ShaHash = source?.ShaHash ?? first?.ShaHash ?? 0;
    }

    /// <summary>The quick hash of the group.</summary>
    public int QuickHash { get; set; }

    /// <summary>The SHA hash key of the group.</summary>
    public int ShaHash { get; set; }
}
