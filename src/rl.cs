/// <summary>
/// The kind of link that replaces duplicates.
/// </summary>
internal enum rl
{
    /// <summary>Hard links.</summary>
    mso = 0,

    /// <summary>Symbolic links.</summary>
    msp = 1,
}
