/*
 * Holds the settings for a scan: the chosen ScanProfile, which falls back to the registry's
 * default profile, an enabled flag, a description, prefix lists, per-drive keys and SSD overrides.
 * The path and type filter properties forward to the current Profile, so writing them changes that
 * shared profile object, including the registry default when no other profile was chosen.
 * UpdateDriveInfos rebuilds DriveInfos from WMI disk data and falls back to the SsdOverrides
 * dictionary for drives with no match; SetSsdOverride and IsSsdOverridden normalise names the same
 * way so their keys agree.
 */
using System.Collections.Generic;
using System.Linq;
using WmiDriveInfo.WmiObjects;

internal sealed class ScanSettings
{
    private ScanProfile profile;
    private bool isEnabled;
    private string description = string.Empty;

    /// <summary>
    /// Both lists start as arrays, which are fixed size, so callers must assign a new list instead
    /// of adding to these.
    /// </summary>
    public IList<string> ExcludedPrefixes = new string[] { ResourceLookup.GetString(373) };
    public IList<string> IncludedPrefixes = new string[] { ResourceLookup.GetString(374) };
    public Dictionary<string, DuplicateKey> DriveInfos = new Dictionary<string, DuplicateKey>();
    public Dictionary<string, bool> SsdOverrides = new Dictionary<string, bool>();
    /// <summary>
    /// The registry singleton, shared by every ScanSettings instance.
    /// </summary>
    public readonly ProfileRegistry Profiles = ProfileRegistry.Instance;

    public string[] IncludePaths
    {
        get => Profile.IncludePaths;
        set => Profile.IncludePaths = value;
    }
    public string[] ExcludePaths
    {
        get => Profile.ExcludePaths;
        set => Profile.ExcludePaths = value;
    }
    public string[] IncludeTypes
    {
        get => Profile.IncludeTypes;
        set => Profile.IncludeTypes = value;
    }
    public string[] ExcludeTypes
    {
        get => Profile.ExcludeTypes;
        set => Profile.ExcludeTypes = value;
    }
    /// <summary>
    /// The underlying <see cref="ScanProfile"/>; the default profile is used when none is set.
    /// </summary>
    public ScanProfile Profile
    {
        // Falls back to the default profile if the field is null; the setter does the same.
        get => profile ?? Profiles.DefaultProfile;
        [param: Required]
        set => profile = value ?? Profiles.DefaultProfile;
    }

    public bool IsEnabled
    {
        get => isEnabled;
        set => isEnabled = value;
    }

    public bool IsDisabled => !IsEnabled;

    public string Description
    {
        get => description;
        set => description = value;
    }

    public ScanSettings()
    {
        Profile = Profiles.DefaultProfile;
    }

    /// <summary>
    /// Fills <see cref="DriveInfos"/> for the given drives from the <see cref="WmiDiskDriveInfo"/> given.
    /// </summary>
    public void UpdateDriveInfos(WmiDiskDriveInfo[] diskDriveInfos, IList<DriveEntry> drives)
    {
        // Cleared first so that drives missing from the new list leave no stale entries.
        this.DriveInfos.Clear();

        foreach (var drive in drives)
        {
            // Takes the first two characters, so "C:\" gives "C:"; a name shorter than two
            // characters makes Substring throw.
            var relevantDriveLetter = drive.Name.Substring(0, 2);
            var diskDriveInfo = diskDriveInfos.FirstOrDefault(disk =>
            {
                return DriveInfoExtensions.GetSortedDriveLetters(disk, SearchSettings.Instance.labels)
                    .Any(e => e == relevantDriveLetter);
            });

            if (diskDriveInfo != null)
            {
                // Keyed by the full drive name; the disk's IsSsd is stored in IsHardLink and
                // IsVirtual in IsSymLink.
                this.DriveInfos[drive.Name] = new DuplicateKey
                {
                    Hash = DriveInfoExtensions.GetKey(diskDriveInfo),
                    IsHardLink = diskDriveInfo.IsSsd,
                    IsSymLink = diskDriveInfo.IsVirtual
                };
                continue;
            }

            // With no matching disk, only the SSD override for the volume name is recorded, and
            // Hash keeps its default.
            var isSsd = IsSsdOverridden(drive.VolumeName);

            this.DriveInfos[drive.Name] = new DuplicateKey
            {
                IsHardLink = isSsd
            };
        }
    }

    public bool IsSsdOverridden(string name)
    {
        if (StringExtensions.HasNoLength(name)) return false;

        // Replace removes every occurrence of the resource string, not just the leading one;
        // backslashes are then trimmed.
        if (name.StartsWith(ResourceLookup.GetString(104)))
        {
            name = StringExtensions.TrimChar(name.Replace(ResourceLookup.GetString(104), string.Empty), '\\');
        }
        // A name with no entry reads as false.
        return DictionaryExtensions.GetValueOrFallback(SsdOverrides, name, false);
    }
    public void SetSsdOverride(string name, bool isSsd)
    {
        if (StringExtensions.HasNoLength(name)) return;

        if (name.StartsWith(ResourceLookup.GetString(104)))
        {
            name = StringExtensions.TrimChar(name.Replace(ResourceLookup.GetString(104), string.Empty), '\\');
        }
        // Removing instead of storing false keeps the dictionary holding only true entries, which
        // reads the same because missing names already count as false.
        if (!isSsd) { SsdOverrides.Remove(name); return; }

        SsdOverrides[name] = true;
    }
}
