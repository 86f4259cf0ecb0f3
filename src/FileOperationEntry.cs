using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Immutable record of one file operation: every property is get-only and set once in the
/// constructor.
/// </summary>
internal sealed class FileOperationEntry
{
    /// <summary>
    /// Initializes modification details instance for given operation on original source path (alongside current date).
    /// </summary>
    /// <param name="operation">Operation that was performed on source path.</param>
    /// <param name="originalPath">Original, unmodified source path.</param>
    public FileOperationEntry(FileOperation operation, string originalPath) : this(operation, originalPath, null)
    {
    }

    /// <summary>
    /// Initializes modification details instance for given operation on original source path (alongside current date), preserving also secondary path.
    /// </summary>
    /// <param name="operation">Operation that was performed on source path.</param>
    /// <param name="originalPath">Original, unmodified source path.</param>
    /// <param name="secondPath">Secondary path (destination, second result or any other string).</param>
    public FileOperationEntry(FileOperation operation, string originalPath, string? secondPath)
    {
        // The timestamp is read from the local clock when the entry is built, not passed in by the
        // caller. Local time can repeat or jump at clock changes, so entries may not sort in true
        // order.
        Timestamp = DateTime.Now;
        Operation = operation;
        OriginalPath = originalPath;
        SecondPath = secondPath;
    }

    /// <summary>
    /// Operation that was performed on source path.
    /// </summary>
    public FileOperation Operation { get; }

    /// <summary>
    /// Original, unmodified source path.
    /// </summary>
    public string OriginalPath { get; }

    /// <summary>
    /// Secondary path (destination, second result or any other string).
    /// </summary>
    public string? SecondPath { get; }

    /// <summary>
    /// Date when details were preserved.
    /// </summary>
    public DateTime Timestamp { get; }

    /// <summary>
    /// Gets string with human-readable information about modification.
    /// </summary>
    /// <returns>Human-readable information about modification.</returns>
    public override string ToString()
    {
        string detailsText;
        switch (Operation)
        {
            case FileOperation.Recycle:
                detailsText = StringExtensions.FormatWith(StringTable.Message116, OriginalPath);
                break;
            case FileOperation.Delete:
                detailsText = StringExtensions.FormatWith(StringTable.Message117, OriginalPath);
                break;
            case FileOperation.RecycleDirectory:
                detailsText = StringExtensions.FormatWith(StringTable.Message118, OriginalPath);
                break;
            case FileOperation.DeleteDirectory:
                detailsText = StringExtensions.FormatWith(StringTable.Message119, OriginalPath);
                break;
            case FileOperation.HardLink:
                // Write, Refresh, Restore, MoveFolder, MoveFile and ReplaceReference pass
                // SecondPath as a second format argument. Entries made with the two-argument
                // constructor have a null SecondPath there.
                detailsText = StringExtensions.FormatWith(StringTable.Message120, OriginalPath, SecondPath);
                break;
            case FileOperation.SymbolicLink:
                detailsText = StringExtensions.FormatWith(StringTable.Message121, OriginalPath, SecondPath);
                break;
            case FileOperation.BreakHardLink:
                detailsText = StringExtensions.FormatWith(StringTable.Message122, OriginalPath, SecondPath);
                break;
            case FileOperation.BreakSymbolicLink:
                detailsText = StringExtensions.FormatWith(StringTable.Message123, OriginalPath, SecondPath);
                break;
            case FileOperation.Move:
                detailsText = StringExtensions.FormatWith(StringTable.Message125, OriginalPath, SecondPath);
                break;
            case FileOperation.ReplaceReference:
                detailsText = StringExtensions.FormatWith(StringTable.Message126, OriginalPath, SecondPath);
                break;
            // Create and CreateFolder, like the first four cases, format only OriginalPath, and
            // any SecondPath is left out.
            case FileOperation.Compress:
                detailsText = StringExtensions.FormatWith(StringTable.Message128, OriginalPath);
                break;
            case FileOperation.SkipCompression:
                detailsText = StringExtensions.FormatWith(StringTable.Message129, OriginalPath);
                break;
            // Any FileOperation value without its own case lands here and gives empty text, so a
            // new operation needs a case to get a description.
            default:
                detailsText = string.Empty;
                break;
        }

        return detailsText;
    }

}
