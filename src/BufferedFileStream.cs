using System.IO;

/// <summary>
/// Adds a read buffer of a given size to a stream (BufferedStream is sealed, so this forwards to
/// one). Disposing it disposes the wrapped stream.
/// </summary>
internal sealed class BufferedFileStream : Stream
{
    private readonly BufferedStream buffered;

    public BufferedFileStream(Stream stream, int bufferSize)
    {
        buffered = new BufferedStream(stream, bufferSize);
    }

    public override bool CanRead => buffered.CanRead;

    public override bool CanSeek => buffered.CanSeek;

    public override bool CanWrite => buffered.CanWrite;

    public override long Length => buffered.Length;

    public override long Position
    {
        get => buffered.Position;
        set => buffered.Position = value;
    }

    public override void Flush() => buffered.Flush();

    public override int Read(byte[] buffer, int offset, int count) => buffered.Read(buffer, offset, count);

    public override int ReadByte() => buffered.ReadByte();

    public override long Seek(long offset, SeekOrigin origin) => buffered.Seek(offset, origin);

    public override void SetLength(long value) => buffered.SetLength(value);

    public override void Write(byte[] buffer, int offset, int count) => buffered.Write(buffer, offset, count);

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            buffered.Dispose();
        }

        base.Dispose(disposing);
    }
}
