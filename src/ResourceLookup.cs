// Stand-in for the hidden string table: the real texts are not in this tree and are not decoded.
// Each lookup returns a neutral token made from its number ("S" and the number), the same for the same key.
internal static class ResourceLookup
{
    public static string GetString(int id) => "S" + id;
}
