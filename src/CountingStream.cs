/*
 * Measures how many bytes a writer produces without storing them: each write adds its count to a
 * running total, which Length and Position both report.
 */
using System;
using System.IO;

/// <summary>
/// A write-only stream that keeps nothing and only counts the bytes written to it.
/// </summary>
internal sealed class CountingStream : Stream
{
    private long _length;

    public override bool CanRead => false;

    public override bool CanSeek => false;

    public override bool CanWrite => true;

    public override long Length => _length;

    public override long Position
    {
        // Position equals the total so far, because every write lands at the end.
        get => _length;
        set => throw new NotSupportedException();
    }

    /// <summary>
    /// The buffer's contents are ignored; only count is added, so repeated calls of 100 and 50 give
    /// a Length of 150.
    /// </summary>
    public override void Write(byte[] buffer, int offset, int count) => _length += count;

    public override void Flush()
    {
    }

    public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();

    public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

    public override void SetLength(long value) => throw new NotSupportedException();
}
