using System.IO;

/// <summary>
/// The one FileStream factory of the file layer. A stream path in the callers' Windows form
/// "file:name" is the sidecar file of that name (see <see cref="FileAttributeHelper"/>), so it
/// opens as it is.
/// </summary>
internal static class FileOpener
{
    public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share) => new FileStream(path, mode, access, share);
}
