/*
 * Decides which drives to skip or treat as virtual from their type, root name and attribute flags,
 * and reads, caches and writes the access control lists of file system entries.
 * GetCachedAccessRules gets the rules from GetFileSecurity, folds them into one summary per
 * identity with FindMatchingRule, sorts them and stores the list in a process-wide cache keyed by
 * path text until ClearAccessCache empties it. GetFileSecurity and SetFileSecurity both shorten
 * paths of 260 characters or more before calling the File access-control methods: they try the
 * normalized path first and then the short name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;

// Helper class for getting and setting access rules of a file or folder.
internal static class AccessRuleExtensions
{
    /// <summary>
    /// Network drives whose root name starts with resource string 89 are skipped without reading
    /// attributes. Any other drive is skipped only when its attributes carry RecallOnDataAccess,
    /// and the trace message chosen (92 or 91) matches that result.
    /// </summary>
    public static bool ShouldSkipDrive(DirectoryNode drive)
    {
        if (drive.DriveType == DriveType.Network)
        {
            string letter = drive.RootName;
            if (letter.StartsWith(ResourceLookup.GetString(89)))
            {
                AppLog.TraceMessage(string.Format(ResourceLookup.GetString(90), drive, letter));
                return true;
            }
        }

        var attributes = drive.Attributes;

        AppLog.TraceMessage(attributes.HasFlag(ArchiveReader.AttributeFlags.RecallOnDataAccess)
                                ? string.Format(ResourceLookup.GetString(92), drive, drive.GetRootPath())
                                : string.Format(ResourceLookup.GetString(91), drive, drive.GetRootPath()));

        return attributes.HasFlag(ArchiveReader.AttributeFlags.RecallOnDataAccess);
    }

    /// <summary>
    /// Uses the same network-root test as ShouldSkipDrive, with its own trace message. Otherwise a
    /// drive counts as virtual when its attributes include the Normal flag.
    /// </summary>
    public static bool IsVirtualDrive(DirectoryNode drive)
    {
        if (drive.DriveType == DriveType.Network)
        {
            string letter = drive.RootName;
            if (letter.StartsWith(ResourceLookup.GetString(89)))
            {
                AppLog.TraceMessage(string.Format(ResourceLookup.GetString(93), drive, letter));
                return true;
            }
        }

        var attributes = drive.Attributes;

        bool isVirtual = attributes.HasFlag(ArchiveReader.AttributeFlags.Normal);

        AppLog.TraceMessage(isVirtual
                                ? string.Format(ResourceLookup.GetString(95), drive, drive.GetRootPath())
                                : string.Format(ResourceLookup.GetString(94), drive, drive.GetRootPath()));

        return isVirtual;
    }

    public static bool HasDirectoryFlag(DirectoryNode drive)
    {
        return drive.Attributes.HasFlag(ArchiveReader.AttributeFlags.Directory);
    }

    /// <summary>
    /// Holds one sorted summary list per path text. Failed reads are not stored, so they are
    /// retried on the next call.
    /// </summary>
    private static readonly Dictionary<string, IList<AccessRuleSummary>> PermissionsCache =
        new Dictionary<string, IList<AccessRuleSummary>>();

    public static void ClearAccessCache()
    {
        lock (MiscExtensions.GetSyncRoot(PermissionsCache))
            PermissionsCache.Clear();
    }

    /// <summary>
    /// With ignoreCache false, a cached non-null list is returned as is. With true, the rules are
    /// re-read and the fresh list replaces the cache entry. Either way a read failure is logged and
    /// yields an empty array.
    /// </summary>
    public static IList<AccessRuleSummary> GetCachedAccessRules(this IFileEntry file, bool ignoreCache)
    {
        if (!ignoreCache)
        {
            lock (MiscExtensions.GetSyncRoot(PermissionsCache))
                if (PermissionsCache.TryGetValue(FilePath.ToText(file.Path), out var result) && result != null)
                    return result;
        }

        try
        {
            // Both explicit and inherited rules are requested, with identities translated to
            // NTAccount names.
            var accessRules = file.GetFileSecurity().GetAccessRules(true, true, typeof(NTAccount));
            var storeAccessRules = new List<AccessRuleSummary>(accessRules.Count);
            for (var i = 0; i < accessRules.Count; i++)
            {
                if (accessRules[i] is FileSystemAccessRule rule)
                {
                    var summary = new AccessRuleSummary(rule);
                    // Rules that share an identity collapse into the first summary made for it.
                    // For example, an explicit allow and an inherited allow for the same account
                    // end up as one summary holding both rules.
                    var existingSummary = FindMatchingRule(storeAccessRules, summary);
                    if (existingSummary != null)
                    {
                        existingSummary.AddRule(rule);
                    }
                    else
                    {
                        storeAccessRules.Add(summary);
                    }
                }
            }
            // Sorting happens before caching, so every caller of the cached list sees the same
            // order.
            storeAccessRules.Sort(AccessRuleSummary.CompareRules);

            lock (MiscExtensions.GetSyncRoot(PermissionsCache))
                PermissionsCache[FilePath.ToText(file.Path)] = storeAccessRules;

            return storeAccessRules;
        }
        catch (Exception ex)
        {
            AppLog.LogError(ex, ResourceLookup.GetString(96));
            return Array.Empty<AccessRuleSummary>();
        }
    }

    public static FileSecurity GetFileSecurity(this IFileEntry file)
    {
        var path = FilePath.ToText(file.Path);

        PathEntry pathEntry;
        // 260 is the classic Windows path length limit. Longer paths try the normalized form first
        // and fall back to the short 8.3 name.
        if (path.Length >= 260)
        {   // get 8.3 name
            var normalizedPath = file.NormalizedPath;
            path = normalizedPath.Length < 260 ? FilePath.ToText(normalizedPath) : ArchiveReader.GetShortPathName(path);
        }
        if (path.Length < 260)
        {
            return File.GetAccessControl(path);
        }
        // When even the shortened path is 260 characters or more, the access control of the parent
        // folder is read instead of the entry itself.
        pathEntry = new PathEntry(FilePath.FromText(path));
        try
        {
            return File.GetAccessControl(FilePath.ToText(pathEntry.ParentPath));
        }
        finally
        {
            pathEntry?.Dispose();
        }
    }

    /// <summary>
    /// Uses the same path shortening as GetFileSecurity but has no parent-folder branch. Failures
    /// are logged and rethrown to the caller.
    /// </summary>
    public static void SetFileSecurity(this IFileEntry file, FileSecurity fileSecurity)
    {
        try
        {
            var path = FilePath.ToText(file.Path);
            if (path.Length >= 260)
            {
                var normalizedPath = file.NormalizedPath;
                path = normalizedPath.Length < 260 ? FilePath.ToText(normalizedPath) : ArchiveReader.GetShortPathName(path);
            }
            File.SetAccessControl(path, fileSecurity);
        }
        catch (Exception ex)
        {
            AppLog.LogError(ex, ResourceLookup.GetString(97));
            throw;
        }
    }

    /// <summary>
    /// Returns the first non-null summary whose Identity equals the rule's, or null when none
    /// matches.
    /// </summary>
    public static AccessRuleSummary FindMatchingRule(IEnumerable<AccessRuleSummary> accessRules, AccessRuleSummary rule)
        => accessRules.FirstOrDefault(item => item != null
                                              && item.Identity == rule.Identity);
}
