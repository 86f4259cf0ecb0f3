using System;
using System.IO;

/// <summary>
/// File helpers named after the long-path Win32 layer they replaced; Linux paths need no special
/// form, so they go to System.IO. An alternate data stream NAME of a file F (an NTFS feature) is
/// kept beside it as the plain file "F:NAME": Linux allows ':' in names, and the callers' Windows
/// form F + ":" + NAME then names that file unchanged, so <see cref="FileOpener"/> needs no
/// translation.
/// </summary>
internal static class FileAttributeHelper
{
    public static bool Exists(string path) => File.Exists(path);

    public static FileAttributes GetAttributes(string path) => File.GetAttributes(path);

    public static void SetAttributes(string path, FileAttributes attributes) => File.SetAttributes(path, attributes);

    public static void Move(string sourcePath, string targetPath) => File.Move(sourcePath, targetPath);

    /// <summary>
    /// Deletes a file; a missing file is no error.
    /// </summary>
    public static void DeleteFile(string path) => File.Delete(path);

    /// <summary>
    /// Deletes a file if it can, without reporting anything.
    /// </summary>
    public static void DeleteQuietly(string path)
    {
        try
        {
            File.Delete(path);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Copies a file to a path that must not exist yet.
    /// </summary>
    public static void Copy(string sourcePath, string targetPath) => File.Copy(sourcePath, targetPath);

    /// <summary>
    /// Replaces the text of the stream <paramref name="streamName"/> of a file.
    /// </summary>
    public static void WriteStream(string path, string streamName, string text) => File.WriteAllText(path + ":" + streamName, text);

    /// <summary>
    /// The text of the stream <paramref name="streamName"/> of a file. Without
    /// <paramref name="throwOnError"/> a missing or unreadable stream gives null.
    /// </summary>
    public static string ReadStream(string path, string streamName, bool throwOnError)
    {
        try
        {
            return File.ReadAllText(path + ":" + streamName);
        }
        catch (Exception) when (!throwOnError)
        {
            return null;
        }
    }

    /// <summary>
    /// An archive key is valid while the archive file it names exists.
    /// </summary>
    public static bool IsValidKey(string archivePath) => Exists(archivePath);
}
