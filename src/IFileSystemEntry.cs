/// <summary>
/// Marker of the cached stats of a file system entry.
/// </summary>
internal interface IFileSystemEntry
{
}
