/// <summary>
/// The kind of link that replaces duplicates.
/// </summary>
internal enum LinkKind
{
    /// <summary>Hard links.</summary>
    HardLink = 0,

    /// <summary>Symbolic links.</summary>
    SymbolicLink = 1,
}
