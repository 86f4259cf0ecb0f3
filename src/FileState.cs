/// <summary>
/// Compare state of a file's content.
/// </summary>
internal enum FileState
{
    Unknown = 0,
}
