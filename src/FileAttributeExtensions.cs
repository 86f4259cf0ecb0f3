/*
 * Bit-mask tests on Windows file attributes, plus a formatter that lists the set bits of archive
 * attribute flags.
 */
using System.IO;
using System.Text;

internal static class FileAttributeExtensions
{
    public const int RecallOnDataAccessFlag = 4194304;
    public const int RecallOnOpenFlag = 262144;

    public static FileAttributes ToFileAttributes(int value) => (FileAttributes)value;

    /// <summary>
    /// True when any bit of the mask is set, so a combined mask matches on a single flag.
    /// </summary>
    public static bool HasFlagValue(this FileAttributes attributes, int attribute) => ((int)attributes & attribute) != 0;

    /// <summary>
    /// Matches if any one of the three flags is present.
    /// </summary>
    public static bool IsCloudPlaceholder(this FileAttributes attributes) =>
        attributes.HasFlagValue(RecallOnDataAccessFlag | RecallOnOpenFlag | (int)FileAttributes.Offline);

    public static bool IsReparsePoint(this FileAttributes attributes) => (attributes & FileAttributes.ReparsePoint) != 0;

    public static bool IsLink(this FileAttributes attributes) => (attributes & FileAttributes.ReparsePoint) != 0;

    public static bool IsReadOnlyAttribute(this FileAttributes attributes) => (attributes & FileAttributes.ReadOnly) != 0;

    public static bool IsSystemFile(this FileAttributes attributes) => (attributes & FileAttributes.System) != 0;

    public static bool IsCompressed(this FileAttributes attributes) => (attributes & FileAttributes.Compressed) != 0;

    public static StringBuilder AppendFlags(this ArchiveReader.AttributeFlags flags, StringBuilder sb)
    {
        sb.Append("{");
        for (int i = 0; i < 32; i++)
        {
            // Shift binds tighter than &, so this isolates bit i; bits are visited from lowest to
            // highest.
            var flag = (ArchiveReader.AttributeFlags)((int)flags & 1 << i);
            if (flag != 0)
                sb.Append(string.Format(ResourceLookup.GetString(1378), flag));
        }

        // If the text now ends in '|', that character becomes a space; the opening brace keeps sb
        // non-empty, so the index is valid.
        if (sb[sb.Length - 1] == '|')
            sb[sb.Length - 1] = ' ';

        sb.Append("}");
        return sb;
    }
}
