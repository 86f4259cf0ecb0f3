/// <summary>
/// An operation recorded in the operation log.
/// </summary>
internal enum FileOperation
{
    Recycle,
    Delete,
    RecycleDirectory,
    DeleteDirectory,
    HardLink,
    SymbolicLink,
    BreakHardLink,
    BreakSymbolicLink,
    Move,
    ReplaceReference,
    Compress,
    SkipCompression,
}
