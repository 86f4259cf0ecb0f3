/*
 * Gives TagLib lazily opened, read-only access to a local file, optionally buffered and reused
 * until CloseStream; closing records the stream's position so LastPosition still reports it
 * afterwards.
 */
using System;
using System.IO;

public sealed class LocalFileAbstraction : TagLib.File.IFileAbstraction
{
    public int BufferSize { get; set; }

    public string FilePath => _name;

    string TagLib.File.IFileAbstraction.Name => FilePath;

    public long LastPosition
    {
        get
        {
            // A negative value means no close has recorded a position yet, so the live stream's
            // position, or 0 with no stream, is used instead.
            if (_position < 0)
                return _stream?.Position ?? 0;

            return _position;
        }
    }

    public Stream ReadStream
    {
        get
        {
            if (_stream == null)
            {
                _stream = FileOpener.Open(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);

                // A zero or negative size leaves the opened stream unwrapped.
                if (BufferSize > 0)
                    _stream = new BufferedFileStream(_stream, BufferSize);
            }

            return _stream;
        }
    }

    public Stream WriteStream => null;

    private long _position = -1;
    private readonly string _name;
    private Stream _stream;
    private readonly bool _leaveOpen;

    public LocalFileAbstraction(string path, bool leaveStreamOpen = false)
    {
        _name = path ?? throw new ArgumentNullException(nameof(path));
        _leaveOpen = leaveStreamOpen;
    }

    public void CloseStream(Stream stream)
    {
        // With leaveStreamOpen set, nothing is closed or recorded, so the cached stream keeps
        // being reused.
        if (stream != null && !_leaveOpen)
        {
            _position = stream.Position;
            stream.Close();
            // The next ReadStream opens the file again instead of returning the closed stream.
            if (ReferenceEquals(stream, _stream))
                _stream = null;
        }
    }
}
