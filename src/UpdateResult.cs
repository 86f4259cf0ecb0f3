/// <summary>
/// A downloaded reply: its bytes and the file name the server gave for them.
/// </summary>
internal sealed class UpdateResult
{
    /// <summary>No data (an error status or an empty reply).</summary>
    public static readonly UpdateResult Empty = new UpdateResult(null, string.Empty);

    public UpdateResult(byte[] data, string fileName)
    {
        Data = data;
        FileName = fileName;
    }

    public byte[] Data { get; }

    public string FileName { get; }
}
