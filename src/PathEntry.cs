/// <summary>
/// A path held for a file-system call, with its parent folder.
/// </summary>
internal sealed class PathEntry : System.IDisposable
{
    public PathEntry(FilePath path) => Path = path;

    public FilePath Path { get; }

    public FilePath ParentPath => Path.GetDirectory();

    public void Dispose()
    {
    }
}
