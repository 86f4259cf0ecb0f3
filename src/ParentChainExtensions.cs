/*
 * Yields a node's ancestors from the nearest parent upward, excluding the node itself; a null node
 * yields nothing.
 */
using System.Collections.Generic;

internal static class ParentChainExtensions
{
    public static IEnumerable<DirectoryNode> EnumerateAncestors(this DirectoryNode node)
    {
        var current = node;
        while ((current = current?.Parent) != null)
            yield return current;
    }
}
