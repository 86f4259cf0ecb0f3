using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The ProfileRegistry class manages the default and the user's <see cref="ScanProfile"/> instances.
/// </summary>
internal sealed class ProfileRegistry
{
    /// <summary>
    /// Shared instance used by every ScanSettings.
    /// </summary>
    public static readonly ProfileRegistry Instance = new ProfileRegistry();

    /// <summary>
    /// Gets the default <see cref="ScanProfile"/>.
    /// </summary>
    public ScanProfile DefaultProfile => defaultProfile;

    /// <summary>
    /// Holds user and built-in profiles only. The default profile is kept separately and is
    /// prepended by AllProfiles and SortedProfilesWithDefault.
    /// </summary>
    private List<ScanProfile> Profiles => profiles;

    public bool HasCustomRules => Profiles.Any(e => e.RuleKind != RuleKind.None);

    /// <summary>
    /// Gets a list of profiles with the default <see cref="ScanProfile"/> first.
    /// </summary>
    public List<ScanProfile> AllProfiles
    {
        get
        {
            // Works on a copy, so inserting the default does not add it to the stored list.
            var list = Profiles.ToList();
            list.Insert(0, DefaultProfile);

            return list;
        }
    }

    /// <summary>
    /// Creates the built-in rule profiles if no profile with a rule exists yet.
    /// </summary>
    public void EnsureBuiltInRules()
    {
        // Returns as soon as any profile carries a rule, so this method creates all three rule
        // profiles or none.
        if (HasCustomRules) return;
        if (!this.Profiles.Any(e => e.RuleKind == RuleKind.IgnoredNames))
        {
            ScanProfile ignoredNamesProfile = new ScanProfile(StringTable.Message145)
            {
                RuleKind = RuleKind.IgnoredNames,
                IsBuiltIn = true,
                PathPatterns = EnumerableExtensions.OrderByIdentity(SearchSettings.Instance.IgnoredNames).Select(e => "*" + e).ToArray()
            };

            Profiles.Add(ignoredNamesProfile);
        }

        if (!this.Profiles.Any(e => e.RuleKind == RuleKind.IgnoredFolders))
        {
            ScanProfile ignoredFoldersProfile = new ScanProfile(StringTable.Message146)
            {
                RuleKind = RuleKind.IgnoredFolders,
                IsBuiltIn = true,
                PathPatterns = EnumerableExtensions.OrderByIdentity(SearchSettings.Instance.IgnoredFolders).Select(e => "*" + e).ToArray()
            };

            Profiles.Add(ignoredFoldersProfile);
        }

        if (!this.Profiles.Any(e => e.RuleKind == RuleKind.ProtectedFolders))
        {
            ScanProfile protectedFoldersProfile = new ScanProfile(StringTable.Message147)
            {
                RuleKind = RuleKind.ProtectedFolders,
                IsBuiltIn = true,
                PathPatterns = EnumerableExtensions.OrderByIdentity(SearchSettings.Instance.ProtectedFolders).Select(e => "*" + e).ToArray()
            };

            Profiles.Add(protectedFoldersProfile);
        }
    }

    /// <summary>
    /// Gets an enumerable of <see cref="ScanProfile"/> instances ordered by name.
    /// </summary>
    /// <returns></returns>
    public IEnumerable<ScanProfile> SortedProfiles()
    {
        return Profiles.OrderBy(e => e.Name);
    }

    /// <summary>
    /// Gets an enumerable of <see cref="ScanProfile"/> instances with 
    /// the default <see cref="ScanProfile"/> in the enumerable first entry.
    /// </summary>
    /// <returns></returns>
    public IEnumerable<ScanProfile> SortedProfilesWithDefault()
    {
        var clone = SortedProfiles().ToList();
        clone.Insert(0, DefaultProfile);

        return clone;
    }

    /// <summary>
    /// Adds a <see cref="ScanProfile"/> to the list if it does not exist.
    /// </summary>
    public void AddProfile(ScanProfile profile)
    {
        // The check goes through FindProfile. A name that matches case-insensitively, or that is
        // empty, reserved or DefaultName, finds an existing profile, and the profile is dropped
        // without notice.
        if (FindProfile(profile.Name) != null) return;
        this.Profiles.Add(profile);
    }

    /// <summary>
    /// Finds a <see cref="ScanProfile"/> instance with the specified name, and returns it. 
    /// If the name is null, empty or reserved, the default is returned.
    /// </summary>
    /// <returns></returns>
    public ScanProfile FindProfile(string name)
    {
        string profileName = name;
        if (StringExtensions.IsNullOrEmpty(profileName)) return DefaultProfile;

        // DefaultName is compared exactly. Reserved names are compared ordinally, ignoring case.
        if (profileName == ScanProfile.DefaultName || reservedNames.Any(e => e.Equals(profileName, StringComparison.OrdinalIgnoreCase)))
            return DefaultProfile;

        // Returns null when nothing matches. FindProfileOrDefault covers that case.
        return Profiles.FirstOrDefault(e => e.Name.Equals(profileName, StringComparison.CurrentCultureIgnoreCase));
    }
    /// <summary>
    /// Gets a <see cref="ScanProfile"/> with a given name. If not found, returns <see cref="DefaultProfile"/>.
    /// </summary>
    public ScanProfile FindProfileOrDefault(string name)
    {
        return FindProfile(name) ?? DefaultProfile;
    }

    /// <summary>
    /// Removes the <see cref="ScanProfile"/> instance that has the name <paramref name="name"/>.
    /// </summary>
    /// <param name="name"></param>
    public void RemoveProfile(string name) 
    {
        if (StringExtensions.IsNullOrEmpty(name)) return;

        // Reserved names and the default name resolve to the default profile, so the call below
        // throws for them instead of doing nothing.
        RemoveProfile(FindProfile(name));
    }

    /// <summary>
    /// Removes a <see cref="ScanProfile"/> instance from the list if it is not the default one.
    /// </summary>
    public void RemoveProfile(ScanProfile profile)
    {
        if (profile == null) return;
        if (profile.IsDefault) throw new InvalidOperationException(ResourceLookup.GetString(369));

        // Removal is by reference, since ScanProfile does not override Equals. A clone with the
        // same name is not removed.
        this.Profiles.Remove(profile);
    }

    private readonly ScanProfile defaultProfile = new ScanProfile(isDefault: true);
    private readonly List<ScanProfile> profiles = new List<ScanProfile>();
    private readonly string[] reservedNames = new string[] { ResourceLookup.GetString(296), ResourceLookup.GetString(370), ResourceLookup.GetString(371), ResourceLookup.GetString(372) };
}
