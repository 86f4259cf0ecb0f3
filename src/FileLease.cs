using System;

/// <summary>
/// A path that path-limited APIs (such as image loading) can open for the life of the lease. On
/// Windows a long path needed a short local stand-in; Linux paths have no such limit, so the file
/// itself is used and there is nothing to give back.
/// </summary>
internal sealed class FileLease : IDisposable
{
    public FileLease(string path)
    {
        LocalPath = path;
    }

    public string LocalPath { get; }

    public void Dispose()
    {
    }
}
