/// <summary>
/// Cached stats of a file of 2 GiB or more (length kept as long).
/// </summary>
internal sealed class FileDataBig : FileDataSmall
{
    private long _size;

    public FileDataBig(long fileSize)
        : base(fileSize)
    {
    }

    public override long Size
    {
        get => _size;
        set => _size = value;
    }
}
