#nullable enable

/// <summary>
/// Helper methods for <see cref="IFileEntry"/> objects.
/// </summary>
internal static class FileInfoExtensions
{
    /// <summary>
    /// Gets the archive path of a <see cref="IFileEntry"/> that may or may not be a <see cref="LinkedFileEntry"/>.
    /// </summary>
    /// <param name="fileData">The <see cref="IFileEntry"/>.</param>
    /// <returns>The archive path if the file data is a <see cref="LinkedFileEntry"/>. <see cref="string.Empty"/> otherwise.</returns>
    public static string GetPathOrEmpty(this IFileEntry fileData)
    {
        // Null or non-existing entries give an empty string. Only a LinkedFileEntry yields its
        // key, and that key has no braces.
        if (fileData is not null && fileData.IsInArchive)
        {
            if (fileData is LinkedFileEntry linkedFileData)
            {
                return linkedFileData.ArchivePath;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Gets the braced archive key of a <see cref="IFileEntry"/> that may or may not be a <see cref="DelegatingFileInfo"/>.
    /// </summary>
    /// <param name="fileData">The <see cref="IFileEntry"/>.</param>
    /// <returns>The braced archive key if the file data is a <see cref="DelegatingFileInfo"/>. <see cref="string.Empty"/> otherwise.</returns>
    public static string GetNameOrEmpty(this IFileEntry fileData)
    {
        if (fileData is not null && fileData.IsInArchive)
        {
            // Only a DelegatingFileInfo gives a result. The key comes back in its "{key}" form,
            // unlike GetPathOrEmpty.
            if (fileData is DelegatingFileInfo archiveFileData)
            {
                return archiveFileData.BracedArchivePath;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns <see langword="true"/> if <paramref name="fileData"/> is not <see langword="null"/>.
    /// </summary>
    /// <param name="fileData">The <see cref="IFileEntry"/> to check.</param>
    /// <returns><see langword="true"/> if <paramref name="fileData"/> is not <see langword="null"/>, <see langword="false"/> otherwise.</returns>
    public static bool IsPresent([ValueFlag(true)] this IFileEntry? fileData)
    {
        return fileData != null;
    }
}
