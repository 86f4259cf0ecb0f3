/*
 * Holds one set of options for a scan: name and path patterns, include and exclude filters for
 * paths and types, size limits, behaviour flags, thread and buffer settings, and the hash
 * algorithm. A profile is built either as the default, whose Name always reports DefaultName
 * whatever was stored, or with a non-blank name. Derived properties turn ThreadCount and
 * UseMultithreading into usable thread counts. WithName and Clone copy the profile through
 * MemberwiseClone, which is shallow, so copies share the same pattern and filter arrays until one
 * of them assigns a new array. ToDisplayString turns the settings into a formattable summary built
 * from resource strings.
 */
using System;
using System.Runtime.CompilerServices;
using DuplicateSearcher.Enums;

internal class ScanProfile
{
    /// <summary>
    /// Starting value of bufferSize for every new profile.
    /// </summary>
    public const int DefaultBufferSize = 25;

    /// <summary>
    /// Backing name; the Name setter turns null into an empty string, and the getter ignores this
    /// field while isDefault is true.
    /// </summary>
    private string name = string.Empty;
    /// <summary>
    /// The array fields start as an empty array instead of null, so readers can enumerate them at
    /// once, but the setters below store null if given null.
    /// </summary>
    private string[] pathPatterns = EmptyArray<string>.Empty;
    private string[] namePatterns = EmptyArray<string>.Empty;
    private string[] includePaths = EmptyArray<string>.Empty;
    private string[] excludePaths = EmptyArray<string>.Empty;
    private string[] includeTypes = EmptyArray<string>.Empty;
    private string[] excludeTypes = EmptyArray<string>.Empty;
    private long minimumSize;
    /// <summary>
    /// With minimumSize at 0 and maximumSize at long.MaxValue, a new profile places no limit on
    /// file size.
    /// </summary>
    private long maximumSize = long.MaxValue;
    private bool scanSubfolders = true;
    private bool followLinks = true;
    private bool skipHiddenFiles;
    private bool isBuiltIn;
    private bool compareContents;
    private bool ignoreCase = true;
    private bool useCache = true;
    private bool caseSensitive;
    private bool reportProgress;
    private bool skipEmptyFiles;
    private bool confirmDeletion;
    private bool showPreview = true;
    private int blockSize;
    /// <summary>
    /// Read when the profile is constructed; on a one-core machine this gives 1, so IsMultithreaded
    /// is false until ThreadCount is raised.
    /// </summary>
    private int threadCount = Environment.ProcessorCount;
    private int bufferSize = DefaultBufferSize;
    private bool useMultithreading = true;
    private AutoBool autoMode;
    private bool verbose;
    private bool isDefault;
    private RuleKind ruleKind;
    private HashAlg hashAlgorithm;

    /// <summary>
    /// The name or title of the <see cref="ScanProfile"/>.
    /// </summary>
    public string Name { get => IsDefault ? DefaultName : name; private set => name = value ?? string.Empty; }

    /// <summary>
    /// Gets the name of the default <see cref="ScanProfile"/>.
    /// Used if the <see cref="IsDefault"/> property is true.
    /// </summary>
    public static string DefaultName => StringTable.Message165;

    public string[] PathPatterns
    {
        get => pathPatterns;
        set => pathPatterns = value;
    }
    public string[] NamePatterns
    { 
        get => namePatterns; 
        set => namePatterns = value;
    }
    public string[] IncludePaths
    {
        get => includePaths;
        set => includePaths = value;
    }
    public string[] ExcludePaths
    {
        get => excludePaths;
        set => excludePaths = value;
    }
    public string[] IncludeTypes
    {
        get => includeTypes;
        set => includeTypes = value;
    }
    public string[] ExcludeTypes
    {
        get => excludeTypes;
        set => excludeTypes = value;
    }
    public long MinimumSize
    {
        get => minimumSize;
        set => minimumSize = value;
    }
    public long MaximumSize
    {
        get => maximumSize;
        set => maximumSize = value;
    }
    public bool ScanSubfolders
    {
        get => scanSubfolders;
        set => scanSubfolders = value;
    }
    public bool FollowLinks
    {
        get => followLinks;
        set => followLinks = value;
    }
    public bool SkipHiddenFiles
    {
        get => skipHiddenFiles;
        set => skipHiddenFiles = value;
    }
    public bool IsBuiltIn
    {
        get => isBuiltIn;
        set => isBuiltIn = value;
    }
    public bool CompareContents
    {
        get => compareContents;
        set => compareContents = value;
    }
    public bool IgnoreCase
    {
        get => ignoreCase;
        set => ignoreCase = value;
    }
    public bool UseCache
    {
        get => useCache;
        set => useCache = value;
    }
    public bool CaseSensitive
    {
        get => caseSensitive;
        set => caseSensitive = value;
    }
    public bool ReportProgress
    {
        get => reportProgress;
        set => reportProgress = value;
    }
    public bool SkipEmptyFiles
    {
        get => skipEmptyFiles;
        set => skipEmptyFiles = value;
    }
    public bool ConfirmDeletion
    {
        get => confirmDeletion;
        set => confirmDeletion = value;
    }
    public bool ShowPreview
    {
        get => showPreview;
        set => showPreview = value;
    }
    public int BlockSize
    {
        get => blockSize;
        set => blockSize = value;
    }
    /// <summary>
    /// Gets or sets the multithreading count of this <see cref="ScanProfile"/>.
    /// </summary>
    public int ThreadCount
    {
        get => threadCount;
        set => threadCount = value;
    }
    public int ActiveThreads
    {
        get
        {
            // Returns 1 whenever IsMultithreaded is false, so the result is never below 1: with
            // UseMultithreading true and ThreadCount 8 it gives 8, but with ThreadCount 1, 0 or -3
            // it gives 1.
            if (!this.IsMultithreaded)
            {
                return 1;
            }
            return this.ThreadCount;
        }
    }
    [System.ComponentModel.Browsable(false)]
    /// <summary>
    /// Gets a value that indicates how many threads are able to run in this <see cref="ScanProfile"/>.
    /// </summary>
    public int ThreadLimit
    {
        get
        {
            // A count of zero or less means "use every processor", so ThreadCount 0 on a 4-core
            // machine gives 4, while 6 gives 6; unlike ActiveThreads, UseMultithreading is not
            // consulted here.
            if (this.ThreadCount <= 0)
            {
                return Environment.ProcessorCount;
            }
            return this.ThreadCount;
        }
    }
    public int BufferSize
    {
        get => bufferSize;
        set => bufferSize = value;
    }
    /// <summary>
    /// Enables multithreading.
    /// </summary>
    public bool UseMultithreading
    {
        get => useMultithreading;
        set => useMultithreading = value;
    }
    /// <summary>
    /// Enables/disables multithreading depending on whether <see cref="ScanProfile.ThreadCount"/> is larger
    /// than 1.
    /// </summary>
    public bool IsMultithreaded
    {
        // Both conditions must hold, so a ThreadCount of 0 or 1 turns multithreading off even when
        // UseMultithreading is true.
        get => UseMultithreading && ThreadCount > 1;
    }
    public AutoBool AutoMode
    {
        get => autoMode;
        set => autoMode = value;
    }
    public bool Verbose
    {
        get => verbose;
        set => verbose = value;
    }

    /// <summary>
    /// Gets a Boolean value that indicates if the <see cref="ScanProfile"/> is the 
    /// default <see cref="ScanProfile"/>.
    /// </summary>
    public bool IsDefault
    {
        get => isDefault;
        // Private, so only the constructor and WithName change it; Clone keeps the value of the
        // original.
        private set => isDefault = value;
    }
    public RuleKind RuleKind
    {
        get => ruleKind;
        set => ruleKind = value;
    }
    /// <summary>
    /// Gets a <see cref="HashAlg"/> that defines which algorithm is used to hash the files in a <see cref="ScanProfile"/>.
    /// </summary>
    public HashAlg HashAlgorithm
    {
        get => hashAlgorithm;
        set => hashAlgorithm = value;
    }

    /// <summary>
    /// Leaves the stored name empty; when isDefault is true the Name getter returns DefaultName
    /// anyway.
    /// </summary>
    public ScanProfile(bool isDefault)
    {
        IsDefault = isDefault;
    }
    public ScanProfile(string name)
    {
        // Only this constructor rejects null, empty or whitespace names; the Name setter has no
        // check, so SetName and WithName can still store an empty or blank name.
        if (StringExtensions.IsNullOrWhiteSpace(name)) throw new ArgumentException(ResourceLookup.GetString(368));
        Name = name;
    }

    /// <summary>
    /// On the default profile this stores the name but Name keeps returning DefaultName, because
    /// the getter checks IsDefault first.
    /// </summary>
    public void SetName(string name)
    {
        Name = name;
    }
    /// <summary>
    /// Clones the <see cref="ScanProfile"/> as a non-default profile and changes its name after the clone.
    /// </summary>
    public ScanProfile WithName(string name)
    {
        // IsDefault is cleared before Name is set so that the new name is what the getter reports;
        // the arrays are shared with the original, so changing an element in place shows up in
        // both.
        var clone = (ScanProfile)this.MemberwiseClone();
        clone.IsDefault = false;
        clone.Name = name;

        return clone;
    }

    public override string ToString() => Name;

    public FormattableString ToDisplayString()
    {
        // Arguments alternate label and value, 23 pairs in all, so each label sits at an even
        // index and its value at the next odd index of the resource format; formatting happens
        // only when the result is rendered.
        return FormattableStringFactory.Create(ResourceLookup.GetString(360), new object[]
        {
            ResourceLookup.GetString(361), Name,
            ResourceLookup.GetString(302), MinimumSize,
            ResourceLookup.GetString(303), MaximumSize,
            ResourceLookup.GetString(306), ScanSubfolders,
            ResourceLookup.GetString(362), FollowLinks,
            ResourceLookup.GetString(304), SkipHiddenFiles,
            ResourceLookup.GetString(363), IsBuiltIn,
            ResourceLookup.GetString(310), CompareContents,
            ResourceLookup.GetString(307), IgnoreCase,
            ResourceLookup.GetString(364), UseCache,
            ResourceLookup.GetString(315), CaseSensitive,
            ResourceLookup.GetString(311), ReportProgress,
            ResourceLookup.GetString(312), SkipEmptyFiles,
            ResourceLookup.GetString(313), ConfirmDeletion,
            ResourceLookup.GetString(314), ShowPreview,
            ResourceLookup.GetString(365), BlockSize,
            ResourceLookup.GetString(366), ThreadCount,
            ResourceLookup.GetString(320), BufferSize,
            ResourceLookup.GetString(316), UseMultithreading,
            ResourceLookup.GetString(367), IsMultithreaded,
            ResourceLookup.GetString(318), AutoMode,
            ResourceLookup.GetString(319), Verbose,
            ResourceLookup.GetString(321), HashAlgorithm
        });
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns></returns>
    public ScanProfile Clone()
    {
        // Shallow like WithName, and it keeps IsDefault and the name, so a clone of the default
        // still reports DefaultName and ProfileRegistry.RemoveProfile will throw for it.
        return (ScanProfile)MemberwiseClone();
    }
}
