/// <summary>
/// An operation recorded in the operation log. The runner's names come first, one value each. The
/// names <see cref="FileOperationEntry"/> gives a text to, and the names <see cref="LogViewerForm"/>
/// gives a filter check box to, are aliases of the same values, in the same order.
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

    Rename = Recycle,
    RenameFolder = RecycleDirectory,
    DeleteFolder = DeleteDirectory,
    Write = HardLink,
    Refresh = SymbolicLink,
    Restore = BreakHardLink,
    MoveFolder = BreakSymbolicLink,
    MoveFile = Move,
    Create = Compress,
    CreateFolder = SkipCompression,

    Configuration = Recycle,
    StaticConfiguration = Delete,
    Error = RecycleDirectory,
    Fatal = DeleteDirectory,
    Info = HardLink,
    Debug = SymbolicLink,
    LogMessage = BreakHardLink,
    Panic = BreakSymbolicLink,
    NLog_Internal_Trace = Move,
    NLog_Internal_Debug = ReplaceReference,
    Warn = Compress,
    Trace = SkipCompression,
}
