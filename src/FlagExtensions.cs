/*
 * Tests flag masks by bitwise AND, so a multi-bit mask returns true if any one of its bits is set.
 */
using System.Security.AccessControl;

internal static class FlagExtensions
{
    public static bool HasFlagSet(this ArchiveReader.AttributeFlags flags, ArchiveReader.AttributeFlags flag) => (flags & flag) != 0;

    public static bool HasRights(this FileSystemRights rights, FileSystemRights flag) => (rights & flag) != 0;
}
