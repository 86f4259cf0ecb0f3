using System.IO;
using System.Threading;

/// <summary>
/// Counts the file streams the compare engine holds open.
/// </summary>
internal static class StreamTracker
{
    private static int _openCount;

    public static int OpenCount => _openCount;

    public static void Track(Stream stream)
    {
        if (stream is FileStream)
            Interlocked.Increment(ref _openCount);
    }

    public static void Untrack(Stream stream)
    {
        if (stream is FileStream)
            Interlocked.Decrement(ref _openCount);
    }
}
