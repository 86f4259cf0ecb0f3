/*
 * Resolves a path to its final form by following links, mapping drive roots through DOS device
 * mappings and rebuilding child paths on their resolved parents. Results are memoized in a
 * concurrent dictionary keyed by the input path text, and the drive mapping list is loaded lazily
 * once. ClearCache drops both, so they are rebuilt on the next call.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;

internal static class PathResolver
{
    private static List<(string, string)> driveMappings;

    private static readonly ConcurrentDictionary<string, string> ResolvedPaths = new ConcurrentDictionary<string, string>();

    public static void ClearCache()
    {
        driveMappings = null;
        ResolvedPaths.Clear();
    }

    /// <summary>
    /// Recursion climbs one parent at a time, so each level of a deep path is resolved and cached
    /// once.
    /// </summary>
    public static FilePath ResolveFinalPath(FilePath path)
    {
        // Check if we have a cached value
        var resolved = DictionaryExtensions.GetConcurrentValueOrNull(ResolvedPaths, FilePath.ToText(path));
        if (resolved != null)
            return FilePath.FromText(resolved);

        var attributes = ArchiveReader.GetAttributes(FilePath.ToText(path), true);
        // A path that is not a folder resolves its containing folder and keeps its own name. A root
        // whose parent equals itself is returned unchanged.
        if (!attributes.HasFlag(FileAttributes.Directory))
        {
            if (FilePath.ToText(path.GetDirectory(false)) == FilePath.ToText(path))
                return path;
            // For example, a file under a linked folder becomes the folder's resolved target with
            // the file name appended. This branch does not write to the cache itself.
            return ResolveFinalPath(path.GetDirectory(false)).Combine(FilePath.ToText(path.GetFileName()));
        }

        if (FileAttributeExtensions.IsLink(attributes))
        {
            resolved = ArchiveReader.GetFinalPathName(FilePath.ToText(path));
            if (resolved != null)
            {
                // A final name containing resource string 98 is cached and returned without
                // further resolution. A final name equal to the input returns at once, uncached,
                // which stops a link from recursing on itself.
                if (resolved.IndexOf(ResourceLookup.GetString(98), StringComparison.Ordinal) >= 0)
                {
                    ResolvedPaths[FilePath.ToText(path)] = resolved;
                    return FilePath.FromText(resolved);
                }

                if (resolved == FilePath.ToText(path))
                    return path;

                resolved = FilePath.ToText(ResolveFinalPath(FilePath.FromText(resolved)));
            }
        }
        else
        {
            var pathText = FilePath.ToText(path);
            // Matches drive roots of the form letter, colon, separator, which are three characters
            // long.
            if (path.Length == 3 && pathText[1] == ':')
            {
                // Read once into a local, so a ClearCache on another thread cannot empty it mid-loop.
                var mappings = driveMappings ??= ArchiveReader.GetDosDeviceMappings();

                resolved = FilePath.ToText(path);
                foreach (var mapping in mappings)
                {
                    // The first mapping whose drive prefix matches and whose target starts with
                    // resource string 99 wins, and that prefix is stripped from the target. With
                    // no such mapping the root resolves to itself.
                    if (pathText.StartsWith(mapping.Item1, StringComparison.OrdinalIgnoreCase) &&
                        mapping.Item2.StartsWith(ResourceLookup.GetString(99), StringComparison.Ordinal))
                    {
                        resolved = mapping.Item2.Substring(ResourceLookup.GetString(99).Length);
                        break;
                    }
                }
            }
            else
            {
                var parent = path.GetDirectory(false);
                if (parent.IsExistingDirectory && FilePath.ToText(parent) != FilePath.ToText(path))
                {
                    var resolvedParent = ResolveFinalPath(parent);
                    if (resolvedParent.IsExistingDirectory)
                    {
                        resolved = FilePath.ToText(path);
                        // The path is rebuilt only when the parent actually resolved to something
                        // different.
                        if (FilePath.ToText(resolvedParent) != FilePath.ToText(parent))
                            resolved = FilePath.ToText(resolvedParent.Combine(FilePath.ToText(path.GetFileName())));
                    }
                }
                else
                {
                    resolved = FilePath.ToText(path);
                }
            }
        }

        if (resolved != null)
        {
            // If the result is itself a cached key, its cached value is used, so chains of
            // resolutions collapse to their last step.
            var cached = DictionaryExtensions.GetConcurrentValueOrNull(ResolvedPaths, resolved);
            if (cached != null)
                resolved = cached;

            // Cache it
            ResolvedPaths[FilePath.ToText(path)] = resolved;
        }

        return FilePath.FromText(resolved);
    }
}
