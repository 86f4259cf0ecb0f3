/// <summary>
/// The content span and tag summary of a media file.
/// </summary>
internal interface MediaInfoBase
{
    long ContentLength { get; }

    long ContentStart { get; }

    string ContentText { get; }

    TagLib.Properties ContentProperties { get; }

    string ContentMimeType { get; }

    FileState ContentOptions { get; }

    /// <summary>The SHA hash key of the file.</summary>
    int ShaHash { get; set; }
}
