namespace DuplicateSearcher.Enums
{
    /// <summary>
    /// The algorithm that hashes the files of a scan profile.
    /// </summary>
    internal enum HashAlg
    {
        SHA1 = 0,
        SHA256,
        XxHash128,
    }
}
