using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Folder helpers named after the long-path Win32 layer they replaced; Linux paths need no special
/// form, so they go to System.IO.
/// </summary>
internal static class DirectoryHelper
{
    public static bool Exists(string path) => Directory.Exists(path);

    public static IEnumerable<string> EnumerateEntries(string path, string pattern) => Directory.EnumerateFileSystemEntries(path, pattern);

    /// <summary>
    /// The full paths of a folder's entries, each subfolder with a trailing separator, the form in
    /// which the callers mark folders.
    /// </summary>
    public static IEnumerable<string> GetEntries(string path)
    {
        return Directory.EnumerateFiles(path).Concat(Directory.EnumerateDirectories(path).Select(directory => directory + Path.DirectorySeparatorChar));
    }

    public static bool HasEntries(string path) => Directory.EnumerateFileSystemEntries(path).Any();

    public static void Create(string path) => Directory.CreateDirectory(path);

    /// <summary>
    /// Deletes an empty folder.
    /// </summary>
    public static void Delete(string path) => Directory.Delete(path);
}
