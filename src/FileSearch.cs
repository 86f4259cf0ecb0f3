/*
 * Lists files in one directory, non-recursively, returning an empty array instead of throwing when
 * the directory is absent.
 */
using System.IO;

internal static class FileSearch
{
    public static string[] GetFilesInDirectory(string path) => GetFilesMatching(path, "*");

    public static string[] GetFilesMatching(string path, string pattern)
    {
        return Directory.Exists(path) ? Directory.GetFiles(path, pattern) : [];
    }
}
