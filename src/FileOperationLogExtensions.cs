using System.Runtime.CompilerServices;

/// <summary>
/// Lets callers log through a possibly null history without a null check. A null history turns
/// every call into a no-op.
/// </summary>
internal static class FileOperationLogExtensions
{
    #region Public Methods

    /// <summary>
    /// Adds history with provided details, if instance is not null.
    /// </summary>
    /// <param name="stringModificationsHistory">Instance of string modifications history.</param>
    /// <param name="operation">Operation that was performed on source path.</param>
    /// <param name="path">Original, unmodified source path.</param>
    public static void AddEntry(this FileOperationLog? stringModificationsHistory, FileOperation operation, string path)
    {
        // With a null history, ?. also skips building the entry, so no timestamp is read.
        stringModificationsHistory?.Add(new FileOperationEntry(operation, path));
    }

    /// <summary>
    /// Adds history with provided details (including secondary path), if instance is not null.
    /// </summary>
    /// <param name="stringModificationsHistory">Instance of string modifications history.</param>
    /// <param name="operation">Operation that was performed on source path.</param>
    /// <param name="path">Original, unmodified source path.</param>
    /// <param name="secondPath">Secondary path (destination, second result or any other string).</param>
    public static void AddEntry(this FileOperationLog? stringModificationsHistory, FileOperation operation, string path, string secondPath)
    {
        // Here secondPath is declared non-null, unlike the entry constructor, which accepts null.
        stringModificationsHistory?.Add(new FileOperationEntry(operation, path, secondPath));
    }

    #endregion Public Methods
}
