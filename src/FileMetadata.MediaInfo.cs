/// <summary>
/// <see cref="MediaInfoBase"/> names of the <see cref="FileMetadata"/> members.
/// </summary>
internal sealed partial class FileMetadata
{
    /// <summary>
    /// Returns the cached Length without calling GetLength, so it reads -1 until a length is
    /// computed; a copy made through CopyFrom then recomputes on its first GetLength.
    /// </summary>
    long MediaInfoBase.ContentLength => Length;
    long MediaInfoBase.ContentStart => StartOffset;
    string MediaInfoBase.ContentText => TagText;
    TagLib.Properties MediaInfoBase.ContentProperties => MediaProperties;
    string MediaInfoBase.ContentMimeType => MimeType;
    FileState MediaInfoBase.ContentOptions => Options;
    /// <summary>
    /// Both accessors forward to the public ShaHash, so either name reads and writes the same
    /// stored value.
    /// </summary>
    int MediaInfoBase.ShaHash { get => ShaHash; set => ShaHash = value; }
}
