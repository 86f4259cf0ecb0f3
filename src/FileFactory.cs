using System.IO;

/// <summary>
/// Opens media files with TagLib, by path through <see cref="LocalFileAbstraction"/> or from an
/// already open stream. Also holds the built-in lists that <see cref="SearchSettings"/> merges
/// into its ignored and protected lists; they are empty, so those lists come only from the
/// configuration file.
/// </summary>
internal static class FileFactory
{
    public static readonly string[] BuiltInIgnoredFolders = new string[0];

    public static readonly string[] BuiltInIgnoredNames = new string[0];

    public static readonly string[] BuiltInProtectedFolders = new string[0];

    /// <summary>
    /// With <paramref name="leaveStreamOpen"/> the read stream stays open when TagLib is done, so
    /// the caller can read it again and must dispose it.
    /// </summary>
    public static TagLib.File GetTagLibFile(string path, bool leaveStreamOpen) => TagLib.File.Create(new LocalFileAbstraction(path, leaveStreamOpen));

    /// <summary>
    /// <paramref name="name"/> gives the file type by its extension.
    /// </summary>
    public static TagLib.File GetTagLibFile(Stream stream, string name, bool leaveStreamOpen) => TagLib.File.Create(new StreamAbstraction(stream, name, leaveStreamOpen));

    private sealed class StreamAbstraction : TagLib.File.IFileAbstraction
    {
        private readonly bool leaveOpen;

        public StreamAbstraction(Stream stream, string name, bool leaveStreamOpen)
        {
            ReadStream = stream;
            Name = name;
            leaveOpen = leaveStreamOpen;
        }

        public string Name { get; }

        public Stream ReadStream { get; }

        public Stream WriteStream => null;

        public void CloseStream(Stream stream)
        {
            if (stream != null && !leaveOpen)
            {
                stream.Close();
            }
        }
    }
}
