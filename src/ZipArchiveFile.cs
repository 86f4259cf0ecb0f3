using System.IO;
using System.IO.Compression;

/// <summary>
/// A zip file opened for reading. Disposing it closes the file.
/// </summary>
internal sealed class ZipArchiveFile : ZipArchive
{
    public ZipArchiveFile(string path)
        : base(File.OpenRead(path), ZipArchiveMode.Read, false)
    {
    }
}
