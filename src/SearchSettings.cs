/*
 * Holds the program's user settings as one lazily created instance and saves them to an XML
 * settings file. Instance builds defaults, then Load fills the ignore lists from a text file. Load
 * then finds the settings file, or the first existing backup, in DataFolder, overwrites properties
 * from it and adds to the profiles held by ScanProfile.Profiles. Save writes the same sections
 * back, adds a dated savings stamp through FileAttributeHelper and removes old backups. DataFolder
 * chooses, once per process, between a writable folder under the program root and the
 * application-data folder. SettingsFilePath and BackupFilePaths build on the path it caches, so
 * DataFolder must be read before them.
 */
using DuplicateSearcher;
using DuplicateSearcher.Enums;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

#nullable enable

/// <summary>
/// Built only through the constructor, which sets defaults, and through Instance, which also loads;
/// Save compares some values against a fresh default instance.
/// </summary>
internal sealed class SearchSettings
{
    /// <summary>
    /// Set by the first read of Instance, which also runs Load; later reads return the same object.
    /// </summary>
    private static SearchSettings? instance;

    /// <summary>
    /// Starts as an empty array in the constructor; neither Load nor Save reads or writes it.
    /// </summary>
    public object?[] pluginList;

    /// <summary>
    /// Search roots that Save writes as child elements only when the list is non-empty; Load
    /// replaces the whole list when that section exists, keeping only entries that have text.
    /// </summary>
    public List<string> recentFolders;

    /// <summary>
    /// Key and text pairs saved under the text-boxes section; Load rebuilds the dictionary,
    /// dropping entries with an empty key or empty text.
    /// </summary>
    public Dictionary<string, string> labels;

    /// <summary>
    /// Name passed to FileAttributeHelper to write and read the savings stamp kept with the
    /// settings file; set once in the constructor.
    /// </summary>
    private readonly string stampName;

    /// <summary>
    /// Cached by DataFolder, and never null again after its first read, because the fallback to
    /// AppDataFolder is assigned with ??=. SettingsFilePath and BackupFilePaths read it directly
    /// and use an empty string while it is null.
    /// </summary>
    private static string? dataFolderPath;

    /// <summary>
    /// Cached by SettingsFilePath on its first call, using whatever dataFolderPath held at that
    /// moment; it is never refreshed.
    /// </summary>
    private static string? settingsFilePath;

    /// <summary>
    /// Null until CanWriteCache first runs; after that it holds the result for the rest of the
    /// process.
    /// </summary>
    private static bool? canWriteCache;

    private const string OldAppTitle = "Duplicate & Same Files Searcher";
    public const string AppTitle = "Duplicate Files Search & Link";

    public string LeftFolder
    {
        get;
        set;
    }

    public string RightFolder
    {
        get;
        set;
    }

    public string OutputFolder
    {
        get;
        set;
    }

    public bool IsLoaded { get; private set; }

    public bool ConfirmOnExit
    {
        get;
        set;
    }

    public bool RememberWindow
    {
        get;
        set;
    }

    public bool SkipHiddenFiles
    {
        get;
        set;
    }

    public bool SkipEmptyFiles
    {
        get;
        set;
    }

    public bool ShowTips
    {
        get;
        set;
    }

    public bool KeepLog
    {
        get;
        set;
    }

    public bool AutoCheckUpdates
    {
        get;
        set;
    }

    public DateTime LastRunDate
    {
        get;
        set;
    }

    public bool UseDarkTheme
    {
        get;
        set;
    }

    public bool CompareContents
    {
        get;
        set;
    }

    public string LastSourceFilter
    {
        get;
        set;
    }

    public string LastTargetFilter
    {
        get;
        set;
    }

    public string LanguageName
    {
        get;
        set;
    }

    public int HistoryLimit
    {
        get;
        set;
    }

    public string[] ExcludedExtensions
    {
        get;
        set;
    }

    public HashSet<string> IgnoredNames
    {
        get;
        set;
    }

    public HashSet<string> IgnoredFolders
    {
        get;
        set;
    }

    public HashSet<string> ProtectedFolders
    {
        get;
        set;
    }

    public long MinimumFileSize
    {
        get;
        set;
    }

    public long ReportedSavings
    {
        get;
        set;
    }

    /// <summary>
    /// Computed on every read, for example MinimumFileSize 20 and ReportedSavings 5 give 15; with
    /// the constructor defaults of 4 and 0 it is 4.
    /// </summary>
    public long PendingSavings => MinimumFileSize - ReportedSavings;

    public int WindowTheme
    {
        get;
        set;
    }

    public Rectangle? WindowBounds
    {
        get;
        set;
    }

    public FormWindowState? WindowState
    {
        get;
        set;
    }

    /// <summary>
    /// Form sizes keyed by form name plus the suffix GetString(350); filled by SetFormSize and by
    /// Load, and written by Save only when non-empty.
    /// </summary>
    private Dictionary<string, Size> FormSizes
    {
        get;
        set;
    }

    public bool ShowPreview
    {
        get;
        set;
    }

    public bool ShowStatusBar
    {
        get;
        set;
    }

    public string LastReportPath
    {
        get;
        set;
    }

    /// <summary>
    /// Only Load sets this, from the root attribute GetString(286); the constructor starts it at
    /// false.
    /// </summary>
    public bool IsPortable { get; private set; }

    public bool HasChanged
    {
        get;
        set;
    }

    public ScanSettings ScanProfile
    {
        get;
        set;
    }

    public static string AppDataFolder
    {
        get
        {
            // Both candidate folders sit under the roaming application-data folder; nothing here
            // is cached, so every read repeats these checks.
            string appDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ResourceLookup.GetString(251));
            string oldAppDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ResourceLookup.GetString(252));
            // A move happens only when the second folder exists and the first does not; if both
            // exist, the first is used and the second is left alone.
            if (Directory.Exists(oldAppDataDirectory) && !Directory.Exists(appDataDirectory))
            {
                try
                {
                    Directory.Move(oldAppDataDirectory, appDataDirectory);
                    // The move is confirmed by checking for the target again; if it is still
                    // missing, control falls through and the old folder is returned.
                    if (Directory.Exists(appDataDirectory))
                    {
                        return appDataDirectory;
                    }
                }
                catch (Exception ex)
                {
                    AppLog.LogError(ex, ResourceLookup.GetString(253));
                }
                // Reached when the move throws, after logging, or leaves no target folder, so
                // callers keep using the existing data.
                return oldAppDataDirectory;
            }
            return appDataDirectory;
        }
    }

    /// <summary>
    /// The result is computed once per process and cached, including a false result after an
    /// exception. If the file GetString(254) is found, the answer is always true. Otherwise the root
    /// directory must be outside Program Files and the file GetString(255) must be absent.
    /// </summary>
    public static bool CanWriteCache()
    {
        // Returns the cached result, including a false that came from the fallback path.
        if (canWriteCache != null)
        {
            return canWriteCache.Value;
        }
        bool result = false;
        if (StringExtensions.HasValue(FileLocator.FindFile(ResourceLookup.GetString(254), false)))
        {
            canWriteCache = true;
            return true;
        }
        try
        {
            // A root directory under Program Files leaves result false, so DataFolder then uses
            // AppDataFolder.
            if (!FileLocator.RootDirectory.StartsWithText(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), false))
            {
                result = !StringExtensions.HasValue(FileLocator.FindFile(ResourceLookup.GetString(255), false));
            }
        }
        catch (Exception ex)
        {
            AppLog.LogError(ex, ResourceLookup.GetString(256));
        }
        canWriteCache = result;
        return result;
    }

    public static FilePath DataFolder
    {
        get
        {
            // The probe runs only while nothing is cached and CanWriteCache allows it; once
            // dataFolderPath is set, later reads go straight to the return.
            if (dataFolderPath == null && CanWriteCache())
            {
                FilePath dir = FileLocator.RootDirectory.Combine(ResourceLookup.GetString(195));
                try
                {
                    Directory.CreateDirectory(FilePath.ToText(dir));
                    // A uniquely named file is created and disposed at once with DeleteOnClose,
                    // which proves files can be created in the folder without leaving one behind.
                    // Any failure here or in CreateDirectory drops to the application-data
                    // fallback.
                    using (new FileStream(FilePath.ToText(dir.Combine(Guid.NewGuid().ToString())), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 8, FileOptions.DeleteOnClose))
                    {
                    }
                    dataFolderPath = FilePath.ToText(dir);
                }
                catch (Exception)
                {
                    dataFolderPath = null;
                }
            }
            // From here on dataFolderPath is non-null, whether the probe failed, was skipped or
            // never ran.
            dataFolderPath ??= AppDataFolder;
            return FilePath.FromText(dataFolderPath);
        }
    }

    public static string SettingsFilePath()
    {
        // Needs DataFolder to have been read earlier so that dataFolderPath is set; Load reads
        // DataFolder before calling this.
        return settingsFilePath ??= Path.Combine(dataFolderPath ?? string.Empty, ResourceLookup.GetString(257));
    }

    public static string[] BackupFilePaths()
    {
        string dir = dataFolderPath ?? string.Empty;
        // Load falls back to the first of these paths that exists, in this order, when the main
        // settings file is missing; Save deletes any last written more than 120 days ago.
        return
        [
            Path.Combine(dir, ResourceLookup.GetString(258)),
            Path.Combine(dir, ResourceLookup.GetString(259)),
            Path.Combine(dir, ResourceLookup.GetString(260)),
            Path.Combine(dir, ResourceLookup.GetString(261)),
            Path.Combine(dir, ResourceLookup.GetString(262)),
        ];
    }

    /// <summary>
    /// Writes the current settings and the profiles in ScanProfile.Profiles to the settings file.
    /// Any failure before or during the XML write is logged and shown in a message box rather than
    /// thrown. Failures while writing the stamp or pruning backups are ignored.
    /// </summary>
    public void Save()
    {
        string fileName = SettingsFilePath();

        // A constructor-only instance whose default values are compared against; it does not run
        // Load.
        SearchSettings def = new SearchSettings();
        try
        {
            // Invariant formatting keeps the stored bounds and sizes independent of the user's
            // culture.
            IFormatProvider cultureInfo = CultureInfo.InvariantCulture;

            XElement xsRoot = new XElement(ResourceLookup.GetString(263));
            // Load later checks whether this version attribute exists to decide whether to apply
            // its BufferSize conversion.
            XmlAttributeWriter.WriteString(xsRoot, ResourceLookup.GetString(167), string.Format(ResourceLookup.GetString(264), Program.AssemblyVersion));

            #region WINDOW POSITION SECTION

            // The window section, with the folders, zoom and form sizes inside it, is written only
            // while a styled main form exists; Load likewise reads it only when
            // FormStyler.Instance is set.
            if (FormStyler.Instance != null)
            {
                XElement xsPos = new XElement(ResourceLookup.GetString(265));
                xsRoot.Add(xsPos);
                Rectangle windowBounds;
                // For a maximized window RestoreBounds is stored, so the normal size can be
                // restored later, and the state attribute records the maximized state.
                if (FormStyler.Instance.WindowState == FormWindowState.Maximized)
                {
                    xsPos.Add(new XAttribute(ResourceLookup.GetString(266), ResourceLookup.GetString(267)));
                    windowBounds = FormStyler.Instance.RestoreBounds;
                }
                else
                {
                    windowBounds = FormStyler.Instance.Bounds;
                }
                // Load expects this value to split on commas into exactly four integers.
                xsPos.Add(new XAttribute(ResourceLookup.GetString(268), string.Format(cultureInfo, ResourceLookup.GetString(269), windowBounds.Left, windowBounds.Top, windowBounds.Width, windowBounds.Height)));
                if (StringExtensions.HasValue(LeftFolder))
                {
                    xsPos.Add(new XAttribute(ResourceLookup.GetString(270), LeftFolder));
                }
                if (StringExtensions.HasValue(RightFolder))
                {
                    xsPos.Add(new XAttribute(ResourceLookup.GetString(271), RightFolder));
                }
                if (StringExtensions.HasValue(OutputFolder))
                {
                    xsPos.Add(new XAttribute(ResourceLookup.GetString(272), OutputFolder));
                }
                // Only positive font sizes are stored; Load reads this attribute into WindowTheme,
                // with 0 when it is missing.
                int zoom = FormStyler.Instance.GetResultsFontSize();
                if (zoom > 0)
                {
                    xsPos.Add(new XAttribute(ResourceLookup.GetString(273), zoom.ToString(CultureInfo.InvariantCulture)));
                }
                if (FormSizes.Count > 0)
                {
                    XElement xsEls = new XElement(ResourceLookup.GetString(274));
                    xsPos.Add(xsEls);
                    foreach (KeyValuePair<string, Size> kvWhSize in FormSizes)
                    {
                        XElement xWhSize = new XElement(ResourceLookup.GetString(275));
                        xsEls.Add(xWhSize);
                        xWhSize.Add(new XAttribute(ResourceLookup.GetString(276), kvWhSize.Key));
                        Size size = kvWhSize.Value;
                        // The stored keys already include the GetString(350) suffix, so Load puts
                        // them back unchanged and GetFormSize finds them.
                        xWhSize.Add(new XAttribute(ResourceLookup.GetString(144), string.Format(cultureInfo, ResourceLookup.GetString(277), size.Width, size.Height)));
                    }
                }
            }

            #endregion WINDOW POSITION SECTION

            if (StringExtensions.HasValue(LastReportPath))
            {
                xsRoot.Add(new XElement(ResourceLookup.GetString(278), LastReportPath));
            }

            XmlAttributeWriter.WriteBoolIfNotDefault(xsRoot, ResourceLookup.GetString(279), IsLoaded, null);
            XmlAttributeWriter.WriteBoolIfNotDefault(xsRoot, ResourceLookup.GetString(280), ConfirmOnExit, null);
            // Unlike most root values, HistoryLimit is always written; Load reads it back only
            // when the attribute is present.
            xsRoot.Add(new XAttribute(ResourceLookup.GetString(281), HistoryLimit));
            // When RememberWindow differs from its default of true, it is written and the last-run
            // date is left out; the date is written only when RememberWindow equals the default.
            if (RememberWindow != def.RememberWindow)
            {
                XmlAttributeWriter.WriteBool(xsRoot, ResourceLookup.GetString(282), RememberWindow);
            }
            else if (!DateTimeExtensions.IsDefault(LastRunDate))
            {
                // ToShortDateString uses the current culture, as does the DateTime.TryParse in
                // Load.
                xsRoot.Add(new XAttribute(ResourceLookup.GetString(283), LastRunDate.ToShortDateString()));
            }
            if (StringExtensions.HasValue(LanguageName))
            {
                xsRoot.Add(new XAttribute(ResourceLookup.GetString(284), LanguageName));
            }
            XmlAttributeWriter.WriteBoolIfNotDefault(xsRoot, ResourceLookup.GetString(285), HasChanged, false);
            XmlAttributeWriter.WriteBoolIfNotDefault(xsRoot, ResourceLookup.GetString(286), IsPortable, false);
            XmlAttributeWriter.WriteBoolIfNotDefault(xsRoot, ResourceLookup.GetString(287), SkipHiddenFiles, false);
            XmlAttributeWriter.WriteBoolIfNotDefault(xsRoot, ResourceLookup.GetString(288), SkipEmptyFiles, false);
            XmlAttributeWriter.WriteBoolIfNotDefault(xsRoot, ResourceLookup.GetString(289), ShowTips, false);
            XmlAttributeWriter.WriteBoolIfNotDefault(xsRoot, ResourceLookup.GetString(290), KeepLog, true);
            XmlAttributeWriter.WriteBoolIfNotDefault(xsRoot, ResourceLookup.GetString(291), AutoCheckUpdates, false);
            XmlAttributeWriter.WriteBoolIfNotDefault(xsRoot, ResourceLookup.GetString(292), CompareContents, false);
            XElement xsDelList = new XElement(ResourceLookup.GetString(293));
            xsRoot.Add(xsDelList);
            XElement xsList = new XElement(ResourceLookup.GetString(294));
            xsDelList.Add(xsList);
            #region PROFILE LIST

            // Built with the constructor argument true and used only to compare IsBuiltIn at the
            // end of each profile.
            ScanProfile defFind = new ScanProfile(true);
            // Each profile becomes one element. The default profile is flagged rather than named,
            // so on loading ReadProfile updates the existing default instead of adding a new
            // profile.
            foreach (ScanProfile findReplace in ScanProfile.Profiles.SortedProfilesWithDefault())
            {
                XElement xFR = new XElement(ResourceLookup.GetString(295));
                xsList.Add(xFR);
                if (findReplace.IsDefault)
                {
                    XmlAttributeWriter.WriteBool(xFR, ResourceLookup.GetString(296), true);
                }
                else
                {
                    xFR.Add(new XAttribute(ResourceLookup.GetString(276), findReplace.Name));
                    if (findReplace.RuleKind != 0)
                    {
                        XmlAttributeWriter.WriteInt(xFR, ResourceLookup.GetString(297), (int)findReplace.RuleKind);
                    }
                    // Reference comparison marks the currently selected profile, which Load
                    // restores by assigning ScanProfile.Profile.
                    if ((object)ScanProfile.Profile == findReplace)
                    {
                        XmlAttributeWriter.WriteBool(xFR, ResourceLookup.GetString(298), true);
                    }
                }
                // Lists are joined with '|' here and split on '|' in ReadProfile; an empty list is
                // not written, so loading keeps the profile's current list.
                if (findReplace.IncludePaths.Length > 0)
                {
                    xFR.Add(new XAttribute(ResourceLookup.GetString(299), StringExtensions.JoinWith(findReplace.IncludePaths, "|")));
                }
                if (findReplace.IncludeTypes.Length > 0)
                {
                    xFR.Add(new XAttribute(ResourceLookup.GetString(300), StringExtensions.JoinWith(findReplace.IncludeTypes, "|")));
                }
                if (findReplace.ExcludeTypes.Length > 0)
                {
                    xFR.Add(new XAttribute(ResourceLookup.GetString(301), StringExtensions.JoinWith(findReplace.ExcludeTypes, "|")));
                }
                if (findReplace.MinimumSize > 0)
                {
                    XmlAttributeWriter.WriteLong(xFR, ResourceLookup.GetString(302), findReplace.MinimumSize);
                }
                // long.MaxValue is not written, just as a MinimumSize of 0 is not; a missing
                // attribute leaves the profile's value unchanged on load.
                if (findReplace.MaximumSize < long.MaxValue)
                {
                    XmlAttributeWriter.WriteLong(xFR, ResourceLookup.GetString(303), findReplace.MaximumSize);
                }
                XmlAttributeWriter.WriteBool(xFR, ResourceLookup.GetString(304), findReplace.SkipHiddenFiles);
                XmlAttributeWriter.WriteBool(xFR, ResourceLookup.GetString(305), findReplace.FollowLinks);
                XmlAttributeWriter.WriteBool(xFR, ResourceLookup.GetString(306), findReplace.ScanSubfolders);
                XmlAttributeWriter.WriteBool(xFR, ResourceLookup.GetString(307), findReplace.IgnoreCase);

                // Pattern lists use ';' as separator, matching the Split(';') in ReadProfile.
                if (!EnumerableExtensions.IsEmptyCollection(findReplace.PathPatterns))
                {
                    xFR.Add(new XAttribute(ResourceLookup.GetString(308), string.Join(";", findReplace.PathPatterns)));
                }
                if (!EnumerableExtensions.IsEmptyCollection(findReplace.NamePatterns))
                {
                    xFR.Add(new XAttribute(ResourceLookup.GetString(309), string.Join(";", findReplace.NamePatterns)));
                }
                XmlAttributeWriter.WriteBool(xFR, ResourceLookup.GetString(310), findReplace.CompareContents);
                XmlAttributeWriter.WriteBool(xFR, ResourceLookup.GetString(311), findReplace.ReportProgress);
                XmlAttributeWriter.WriteBool(xFR, ResourceLookup.GetString(312), findReplace.SkipEmptyFiles);
                XmlAttributeWriter.WriteBool(xFR, ResourceLookup.GetString(313), findReplace.ConfirmDeletion);
                XmlAttributeWriter.WriteBool(xFR, ResourceLookup.GetString(314), findReplace.ShowPreview);
                XmlAttributeWriter.WriteBool(xFR, ResourceLookup.GetString(315), findReplace.CaseSensitive);
                XmlAttributeWriter.WriteBool(xFR, ResourceLookup.GetString(316), findReplace.UseMultithreading);
                XmlAttributeWriter.WriteInt(xFR, ResourceLookup.GetString(317), findReplace.ThreadCount);
                // AutoMode and HashAlgorithm are stored as enum names; ReadProfile lower-cases
                // them and compares them with GetString(344) and GetString(345), and with
                // GetString(346) to GetString(348).
                XmlAttributeWriter.WriteString(xFR, ResourceLookup.GetString(318), findReplace.AutoMode.ToString());
                XmlAttributeWriter.WriteBool(xFR, ResourceLookup.GetString(319), findReplace.Verbose);
                XmlAttributeWriter.WriteInt(xFR, ResourceLookup.GetString(320), findReplace.BufferSize);
                XmlAttributeWriter.WriteString(xFR, ResourceLookup.GetString(321), findReplace.HashAlgorithm.ToString());
                XmlAttributeWriter.WriteBoolIfNotDefault(xFR, ResourceLookup.GetString(322), findReplace.IsBuiltIn, defFind.IsBuiltIn);
            }

            #endregion PROFILE LIST

            #region RECENT PANEL SECTION

            XElement xsRecent = new XElement(ResourceLookup.GetString(323));
            XmlAttributeWriter.WriteBool(xsRecent, ResourceLookup.GetString(324), ShowStatusBar);
            XmlAttributeWriter.WriteBool(xsRecent, ResourceLookup.GetString(325), ShowPreview);
            xsRoot.Add(xsRecent);

            #endregion RECENT PANEL SECTION

            #region TEXT BOXES SECTION

            {
                XElement xsTextBoxes = new XElement(ResourceLookup.GetString(326));
                // Every label is written, including ones with empty text, which Load then drops.
                foreach (KeyValuePair<string, string> kvTb in labels)
                {
                    xsTextBoxes.Add(new XElement(ResourceLookup.GetString(327), [new XAttribute(ResourceLookup.GetString(328), kvTb.Key), kvTb.Value]));
                }
                xsRoot.Add(xsTextBoxes);
            }

            #endregion TEXT BOXES SECTION

            #region EXCLUDED DIRECTORIES SECTION

            {
                XElement xExcludedDirectories = new XElement(ResourceLookup.GetString(329));
                // Each override becomes an element named D, with its bool in attribute
                // GetString(330) and the path as text; Load accepts only elements with that name.
                foreach (KeyValuePair<string, bool> kvDir in ScanProfile.SsdOverrides)
                {
                    xExcludedDirectories.Add(new XElement("D", [new XAttribute(ResourceLookup.GetString(330), kvDir.Value), kvDir.Key]));
                }
                xsRoot.Add(xExcludedDirectories);
            }
            if (recentFolders.Count > 0)
            {
                XElement xPrevSearchRoots = new XElement(ResourceLookup.GetString(331));
                foreach (string searchRoot in recentFolders)
                {
                    xPrevSearchRoots.Add(new XElement(ResourceLookup.GetString(125), searchRoot));
                }
                xsRoot.Add(xPrevSearchRoots);
            }

            #endregion EXCLUDED DIRECTORIES SECTION

            XDocument xdStg = new XDocument(new XDeclaration(ResourceLookup.GetString(332), ResourceLookup.GetString(333), null!), xsRoot);

            // Creating the folder also reads DataFolder, so dataFolderPath is set by the time the
            // file is written.
            Directory.CreateDirectory(FilePath.ToText(DataFolder));
            xdStg.Save(fileName);
            try
            {
                DateTime today = DateTime.Today;
                // The stamp is today's date in format GetString(155), then GetString(334), then
                // ReportedSavings; Load accepts it only on the same day.
                string vs = today.ToString(ResourceLookup.GetString(155), CultureInfo.CurrentCulture) + ResourceLookup.GetString(334) + ReportedSavings.ToString(CultureInfo.CurrentCulture);
                // The stamp and the backup cleanup have their own try, so a failure there neither
                // hides the completed save nor shows a message.
                FileAttributeHelper.WriteStream(fileName, stampName, vs);
                foreach (string existingStgFile in BackupFilePaths().Where(File.Exists))
                {
                    // Backups last written more than 120 days ago are passed to DeleteQuietly.
                    if ((DateTime.Now - File.GetLastWriteTime(existingStgFile)).TotalDays > 120)
                    {
                        FileAttributeHelper.DeleteQuietly(existingStgFile);
                    }
                }
            }
            catch (Exception)
            {
                // ignore
            }
        }
        catch (Exception ex)
        {
            AppLog.LogError(ResourceLookup.GetString(3) + ex.Message + ResourceLookup.GetString(335));
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// Fills this instance from the ignore-list file and then the settings file. A missing folder,
    /// file or root element returns early and keeps the defaults. Any other failure is logged, and
    /// sections after the point of failure are not read.
    /// </summary>
    private void Load()
    {
        // Runs before any early return, so the ignore lists are filled even when no settings file
        // exists.
        ReadConfigLists();
        // All three arrays are computed before any AddRange, so the protected-folder exclusion
        // compares only with entries read from the file plus GetString(342), not with the built-in
        // ignored entries added next. Each AddRange merges a built-in list into the set filled by
        // ReadConfigLists.
        string[] effExceptedDirs = FileFactory.BuiltInIgnoredFolders.Except(IgnoredFolders).ToArray();
        string[] effExceptedSiblings = FileFactory.BuiltInIgnoredNames.Except(IgnoredNames).ToArray();
        string[] effRelativeSiblingKnownDirs = FileFactory.BuiltInProtectedFolders.Except(IgnoredNames).Except(IgnoredFolders).ToArray();
        HashSetExtensions.AddRange(IgnoredFolders, effExceptedDirs);
        HashSetExtensions.AddRange(IgnoredNames, effExceptedSiblings);
        HashSetExtensions.AddRange(ProtectedFolders, effRelativeSiblingKnownDirs);

        if (!Directory.Exists(FilePath.ToText(DataFolder)))
        {
            return;
        }

        string fileName = SettingsFilePath();
        // When the main file is missing, the first existing backup from BackupFilePaths is loaded
        // instead; if none exists, the next check returns.
        if (!File.Exists(fileName))
        {
            fileName = StringExtensions.ToStringSafe(BackupFilePaths().FirstOrDefault(File.Exists));
        }

        if (!File.Exists(fileName))
        {
            return;
        }
        try
        {
            IFormatProvider cultureInfo = CultureInfo.InvariantCulture;

            XmlDocument document = new XmlDocument();
            // With no resolver, external resources referenced by the document are not fetched
            // while parsing.
            document.XmlResolver = null;
            document.Load(fileName);
            // The root element must have the name Save gives it; otherwise nothing more is loaded.
            XmlElement? rootEl = document[ResourceLookup.GetString(263)];
            if (rootEl == null)
            {
                return;
            }
            string? versionString = rootEl.Attributes[ResourceLookup.GetString(167)]?.Value;

            XmlElement? xsPos = rootEl[ResourceLookup.GetString(265)];
            if (xsPos != null && FormStyler.Instance != null)
            {
                // Reads the attribute Save fills from GetResultsFontSize; the value is 0 when it
                // is missing or not an integer.
                WindowTheme = ReadIntAttribute(xsPos.Attributes[ResourceLookup.GetString(273)], 0);
                #region WINDOW POSITION TO RESTORE

                XmlAttribute? attWindowBounds = xsPos.Attributes[ResourceLookup.GetString(268)];
                if (attWindowBounds != null)
                {
                    string[] coords = attWindowBounds.Value.Split(',');
                    // Exactly four comma-separated integers are needed, for example
                    // "10,20,800,600" gives an 800 by 600 rectangle at (10,20). Any other count is
                    // ignored and a parse failure is logged; both leave WindowBounds unchanged.
                    if (coords.Length == 4)
                    {
                        try
                        {
                            Rectangle rcWin = new Rectangle(int.Parse(coords[0], cultureInfo), int.Parse(coords[1], cultureInfo), int.Parse(coords[2], cultureInfo), int.Parse(coords[3], cultureInfo));
                            WindowBounds = rcWin;
                        }
                        catch (Exception ex)
                        {
                            AppLog.LogError(ResourceLookup.GetString(3) + ex.Message + ResourceLookup.GetString(336));
                        }
                    }
                }
                // WindowState is set only for the maximized value; otherwise it keeps its current
                // value, which is null on a new instance.
                if (xsPos.Attributes[ResourceLookup.GetString(266)]?.Value == ResourceLookup.GetString(267))
                {
                    WindowState = FormWindowState.Maximized;
                }
                #endregion WINDOW POSITION TO RESTORE
                // A missing attribute keeps the current folder, so the constructor's empty strings
                // remain.
                LeftFolder = xsPos.Attributes[ResourceLookup.GetString(270)]?.Value ?? LeftFolder;
                RightFolder = xsPos.Attributes[ResourceLookup.GetString(271)]?.Value ?? RightFolder;
                OutputFolder = xsPos.Attributes[ResourceLookup.GetString(272)]?.Value ?? OutputFolder;

                #region WINDOWS SIZES

                foreach (XmlElement xSiz in EnumerableExtensions.OfTypeUntyped<XmlElement>(xsPos.SelectNodes(ResourceLookup.GetString(337))))
                {
                    string szRef = xSiz.Attributes[ResourceLookup.GetString(276)]?.Value ?? string.Empty;
                    // A missing size attribute gives two zeros, and non-numeric parts become 0
                    // through ParseInt; for example "640" gives 640 by 0. An entry with no name is
                    // stored under the empty key.
                    int[] sizeVals = xSiz.Attributes[ResourceLookup.GetString(144)]?.Value.Split(',').Select(ParseInt).ToArray() ?? new int[2];
                    FormSizes[szRef] = new Size(sizeVals.FirstOrDefault(), sizeVals.ElementAtOrDefault(1));
                }

                #endregion WINDOWS SIZES
            }

            LastReportPath = rootEl[ResourceLookup.GetString(278)]?.InnerText ?? LastReportPath;
            IsLoaded = ReadBoolAttribute(rootEl.Attributes[ResourceLookup.GetString(279)], IsLoaded);
            ConfirmOnExit = ReadBoolAttribute(rootEl.Attributes[ResourceLookup.GetString(280)], ConfirmOnExit);
            {
                XmlAttribute? xBetaDupNoFunc = rootEl.Attributes[ResourceLookup.GetString(281)];
                // HistoryLimit changes only when the attribute exists. Its parsed value, or the
                // current limit if it does not parse, is passed through ClampHelper.Clamp together
                // with 1 and 100.
                if (xBetaDupNoFunc != null)
                {
                    HistoryLimit = ReadIntAttribute(xBetaDupNoFunc, HistoryLimit);
                    HistoryLimit = ClampHelper.Clamp(1, HistoryLimit, 100);
                }
            }
            RememberWindow = ReadBoolAttribute(rootEl.Attributes[ResourceLookup.GetString(282)], RememberWindow);
            // The parse result is not checked: a missing or unparsable date leaves dtValue at
            // DateTime.MinValue, which is still assigned.
            DateTime.TryParse(rootEl.Attributes[ResourceLookup.GetString(283)]?.Value, out DateTime dtValue);
            LastRunDate = dtValue;
            // Unlike the folders, a missing language attribute resets LanguageName to empty.
            LanguageName = rootEl.Attributes[ResourceLookup.GetString(284)]?.Value ?? string.Empty;
            // These use the one-argument reader, so a missing attribute sets false whatever the
            // current value; only "1" or GetString(351) gives true.
            HasChanged = ReadBoolAttribute(rootEl.Attributes[ResourceLookup.GetString(285)]);
            SkipEmptyFiles = ReadBoolAttribute(rootEl.Attributes[ResourceLookup.GetString(288)]);
            SkipHiddenFiles = ReadBoolAttribute(rootEl.Attributes[ResourceLookup.GetString(287)]);
            IsPortable = ReadBoolAttribute(rootEl.Attributes[ResourceLookup.GetString(286)]);
            ShowTips = ReadBoolAttribute(rootEl.Attributes[ResourceLookup.GetString(289)]);
            CompareContents = ReadBoolAttribute(rootEl.Attributes[ResourceLookup.GetString(292)]);
            // With a default, only a recognized true or false text changes the value; otherwise
            // KeepLog stays true from the constructor.
            KeepLog = ReadBoolAttribute(rootEl.Attributes[ResourceLookup.GetString(290)], KeepLog);
            AutoCheckUpdates = ReadBoolAttribute(rootEl.Attributes[ResourceLookup.GetString(291)], AutoCheckUpdates);

            #region RULE LIST

            XmlElement? findReplaceList = rootEl[ResourceLookup.GetString(293)];
            if (findReplaceList != null)
            {
                // Attributes on the list element itself are read into the existing default profile
                // first.
                ScanProfile defData = ScanProfile.Profiles.DefaultProfile;
                ReadProfile(findReplaceList, defData);

                // Children flagged with GetString(296) update the default profile. The rest become
                // new profiles, and any without a usable name are skipped because ReadProfile
                // returns null.
                foreach (XmlElement xFR in EnumerableExtensions.OfTypeUntyped<XmlElement>(findReplaceList.SelectNodes(ResourceLookup.GetString(338))))
                {
                    XmlAttribute? xAtrGen = xFR.Attributes[ResourceLookup.GetString(296)];
                    if (xAtrGen != null)
                    {
                        ReadProfile(xFR, defData);
                        continue;
                    }
                    ScanProfile? findReplace = ReadProfile(xFR, null);
                    if (findReplace != null)
                    {
                        try
                        {
                            // If AddProfile throws, the error is logged and that profile's rule
                            // kind and selection are skipped; the loop continues with the next
                            // element.
                            ScanProfile.Profiles.AddProfile(findReplace);
                            // RuleKind is read after adding; a missing or invalid attribute sets
                            // 0, which is also the value Save leaves unwritten.
                            findReplace.RuleKind = (RuleKind)ReadIntAttribute(xFR.Attributes[ResourceLookup.GetString(297)], 0);
                            if (xFR.Attributes[ResourceLookup.GetString(298)] != null)
                            {
                                ScanProfile.Profile = findReplace;
                            }
                        }
                        catch (Exception ex)
                        {
                            AppLog.LogError(ResourceLookup.GetString(3) + ex.Message + ResourceLookup.GetString(339));
                        }
                    }
                }
                // When the file has no version attribute, which Save always writes, every profile
                // with BufferSize 250 is changed to 25; other sizes are kept.
                if (StringExtensions.HasNoLength(versionString))
                {
                    foreach (ScanProfile findReplace in ScanProfile.Profiles.AllProfiles)
                    {
                        if (findReplace.BufferSize == 250)
                        {
                            findReplace.BufferSize = 25;
                        }
                    }
                }
                // These come from attributes on the list element, split on '|'; an absent
                // attribute keeps the current array.
                ScanProfile.IncludePaths = findReplaceList.Attributes[ResourceLookup.GetString(299)]?.Value?.Split('|') ?? ScanProfile.IncludePaths;
                ScanProfile.IncludeTypes = findReplaceList.Attributes[ResourceLookup.GetString(300)]?.Value?.Split('|') ?? ScanProfile.IncludeTypes;
                ScanProfile.ExcludeTypes = findReplaceList.Attributes[ResourceLookup.GetString(301)]?.Value?.Split('|') ?? ScanProfile.ExcludeTypes;
            }

            #endregion RULE LIST

            #region RECENT PANEL SECTION

            XmlElement? xsRecent = rootEl[ResourceLookup.GetString(323)];
            if (xsRecent != null)
            {
                // Read only when the recent-panel element exists; a missing or unrecognized
                // attribute keeps the current value.
                ShowStatusBar = ReadBoolAttribute(xsRecent.Attributes[ResourceLookup.GetString(324)], ShowStatusBar);
                ShowPreview = ReadBoolAttribute(xsRecent.Attributes[ResourceLookup.GetString(325)], ShowPreview);
            }

            #endregion RECENT PANEL SECTION

            #region SAVED TEXT BOXES SECTION

            XmlElement? xTextBoxes = rootEl[ResourceLookup.GetString(326)];
            if (xTextBoxes != null)
            {
                // Only elements named GetString(327) with non-empty text and the key attribute are
                // kept, and pairs with an empty key are then dropped. A repeated key makes
                // ToDictionary throw; the outer catch logs it, and the sections after this one are
                // not read.
                labels = xTextBoxes.OfType<XmlElement>().Where(element => element.Name == ResourceLookup.GetString(327) && StringExtensions.HasValue(element.InnerText) && element.HasAttribute(ResourceLookup.GetString(328))).Select(r => new MutablePair<string, string>(r.Attributes[ResourceLookup.GetString(328)]?.Value ?? string.Empty, r.InnerText))
                    .Where(r => StringExtensions.HasValue(r.Key))
                    .ToDictionary(r => r.Key, r => r.Value);
            }

            #endregion SAVED TEXT BOXES SECTION

            #region EXCLUDED DIRECTORIES SECTION

            XmlElement? excludedDirs = rootEl[ResourceLookup.GetString(329)];
            if (excludedDirs != null)
            {
                // The whole dictionary is replaced when the section exists, even by an empty one;
                // an unparsable flag becomes false through ToBoolOrDefault.
                ScanProfile.SsdOverrides = excludedDirs.OfType<XmlElement>().Where(r => r.Name == "D" && StringExtensions.HasValue(r.InnerText) && r.HasAttribute(ResourceLookup.GetString(330))).Select(r => new MutablePair<string, bool>(r.InnerText, StringExtensions.ToBoolOrDefault(r.Attributes[ResourceLookup.GetString(330)]?.Value, false)))
                    .ToDictionary(r => r.Key, r => r.Value);
            }

            XmlElement? prevSearchRoots = rootEl[ResourceLookup.GetString(331)];
            if (prevSearchRoots != null)
            {
                // Only elements named GetString(125) that have text are kept, in file order.
                recentFolders = prevSearchRoots.OfType<XmlElement>().Where(r => r.Name == ResourceLookup.GetString(125) && StringExtensions.HasValue(r.InnerText)).Select(r => r.InnerText).ToList();
            }

            #endregion EXCLUDED DIRECTORIES SECTION

            #region SAVINGS STAMP SECTION

            try
            {
                // The stamp is optional: any failure reading or parsing it is ignored and
                // ReportedSavings keeps its value.
                string? recentLoadTime = FileAttributeHelper.ReadStream(fileName, stampName, false);
                if (StringExtensions.HasValue(recentLoadTime))
                {
                    string[] vsTimeAndSize = recentLoadTime.Split(',');
                    // ReportedSavings is restored only when the stamp splits on commas into two
                    // parts, the first parses with format GetString(155) to today's date, and the
                    // second is a positive long. A stamp from an earlier day is ignored.
                    if (vsTimeAndSize.Length == 2 && DateTime.TryParseExact(vsTimeAndSize.First(), ResourceLookup.GetString(155), CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime dataExpiryDate) && dataExpiryDate == DateTime.Today && long.TryParse(vsTimeAndSize.ElementAtOrDefault(1), out long maxReValList) && maxReValList > 0)
                    {
                        ReportedSavings = maxReValList;
                    }
                }
            }
            catch (Exception)
            {
                // ignore
            }

            #endregion SAVINGS STAMP SECTION
        }
        catch (Exception ex)
        {
            AppLog.LogError(ex, ResourceLookup.GetString(340));
        }
    }

    /// <summary>
    /// Builds the three sets from a sectioned text file and replaces them each time it runs.
    /// </summary>
    private void ReadConfigLists()
    {
        try
        {
            // Any read failure is swallowed, and ExcludedExtensions keeps the constructor's split
            // of GetString(358), so the sections are then looked for in that array.
            ExcludedExtensions = File.ReadAllLines(ResourceLookup.GetString(341));
        }
        catch
        {
        }
        ExcludedExtensions ??= [];
        IgnoredNames = ExcludedExtensions.SkipWhile(line => line != ResourceLookup.GetString(2085)).Skip(1).Where(line => StringExtensions.HasValue(line)).TakeWhile(line => !line.StartsWith(";")).Select(ToDotExtension).ToHashSet();
        IgnoredFolders = ExcludedExtensions.SkipWhile(line => line != ResourceLookup.GetString(2086)).Skip(1).Where(line => StringExtensions.HasValue(line)).TakeWhile(line => !line.StartsWith(";")).Select(ToDotExtension).ToHashSet();
        IgnoredFolders.Add(ResourceLookup.GetString(342));
        ProtectedFolders = ExcludedExtensions.SkipWhile(line => line != ResourceLookup.GetString(2087)).Skip(1).Where(line => StringExtensions.HasValue(line)).TakeWhile(line => !line.StartsWith(";")).Select(ToDotExtension).ToHashSet();
    }

    /// <summary>
    /// With a null profile, a new profile is built from the name attribute, and null is returned
    /// when the name is missing or blank. Otherwise the given profile is updated in place. Values
    /// that are absent or do not parse keep the profile's current setting.
    /// </summary>
    private ScanProfile? ReadProfile(XmlElement profileElement, ScanProfile? profile)
    {
        if (profile == null)
        {
            if (profileElement.Attributes[ResourceLookup.GetString(276)] is XmlAttribute findAtr && !StringExtensions.IsNullOrWhiteSpace(findAtr.Value))
            {
                profile = new ScanProfile(findAtr.Value);
            }
            else
            {
                return null;
            }
        }
        // The sizes change only when the attribute parses as a long; for example "abc" keeps the
        // current value.
        if (long.TryParse(profileElement.Attributes[ResourceLookup.GetString(302)]?.Value, out long minimumSize))
        {
            profile.MinimumSize = minimumSize;
        }
        if (long.TryParse(profileElement.Attributes[ResourceLookup.GetString(303)]?.Value, out long maximumSize))
        {
            profile.MaximumSize = maximumSize;
        }
        // The attribute GetString(343) is accepted when GetString(305) is absent.
        string? followLinksText = profileElement.Attributes[ResourceLookup.GetString(305)]?.Value ?? profileElement.Attributes[ResourceLookup.GetString(343)]?.Value;
        string[]? vsParts;
        // A present attribute replaces the list; an empty attribute value becomes a one-element
        // array holding an empty string.
        if (profileElement.Attributes[ResourceLookup.GetString(299)]?.Value is string includePaths)
        {
            vsParts = includePaths.Split('|');
            profile.IncludePaths = vsParts ?? profile.IncludePaths;
        }
        if (profileElement.Attributes[ResourceLookup.GetString(300)]?.Value is string includeTypes)
        {
            vsParts = includeTypes.Split('|');
            profile.IncludeTypes = vsParts ?? profile.IncludeTypes;
        }
        if (profileElement.Attributes[ResourceLookup.GetString(301)]?.Value is string excludeTypes)
        {
            vsParts = excludeTypes.Split('|');
            profile.ExcludeTypes = vsParts ?? profile.ExcludeTypes;
        }
        // The follow-links text chosen above goes through ParseBool, so unrecognized text keeps
        // the current setting.
        profile.FollowLinks = ParseBool(followLinksText, profile.FollowLinks);
        profile.IgnoreCase = ReadBoolAttribute(profileElement.Attributes[ResourceLookup.GetString(307)], profile.IgnoreCase);
        profile.SkipHiddenFiles = ReadBoolAttribute(profileElement.Attributes[ResourceLookup.GetString(304)], profile.SkipHiddenFiles);
        profile.ScanSubfolders = ReadBoolAttribute(profileElement.Attributes[ResourceLookup.GetString(306)], profile.ScanSubfolders);
        if (profileElement.Attributes[ResourceLookup.GetString(308)]?.Value is string pathPatterns)
        {
            vsParts = pathPatterns.Split(';');
            profile.PathPatterns = vsParts ?? profile.PathPatterns;
        }
        if (profileElement.Attributes[ResourceLookup.GetString(309)]?.Value is string namePatterns)
        {
            vsParts = namePatterns.Split(';');
            profile.NamePatterns = vsParts ?? profile.NamePatterns;
        }
        profile.CompareContents = ReadBoolAttribute(profileElement.Attributes[ResourceLookup.GetString(310)], profile.CompareContents);
        profile.ReportProgress = ReadBoolAttribute(profileElement.Attributes[ResourceLookup.GetString(311)], profile.ReportProgress);
        profile.SkipEmptyFiles = ReadBoolAttribute(profileElement.Attributes[ResourceLookup.GetString(312)], profile.SkipEmptyFiles);
        profile.ConfirmDeletion = ReadBoolAttribute(profileElement.Attributes[ResourceLookup.GetString(313)], profile.ConfirmDeletion);
        profile.ShowPreview = ReadBoolAttribute(profileElement.Attributes[ResourceLookup.GetString(314)], profile.ShowPreview);
        profile.CaseSensitive = ReadBoolAttribute(profileElement.Attributes[ResourceLookup.GetString(315)], profile.CaseSensitive);
        profile.UseMultithreading = ReadBoolAttribute(profileElement.Attributes[ResourceLookup.GetString(316)], profile.UseMultithreading);
        // ThreadCount and BufferSize change only on a valid integer; no range is enforced here.
        if (int.TryParse(profileElement.Attributes[ResourceLookup.GetString(317)]?.Value, out int threadCount))
        {
            profile.ThreadCount = threadCount;
        }
        string? autoModeText = profileElement.Attributes[ResourceLookup.GetString(318)] is XmlAttribute autoAtr ? StringExtensions.ToStringOrEmpty(autoAtr.Value).ToLower() : null;
        // "1" or GetString(344) gives Yes, and GetString(345) gives No. Any other value, or no attribute,
        // leaves AutoMode as it was.
        if (autoModeText == "1" || ResourceLookup.GetString(344).Equals(autoModeText, StringComparison.OrdinalIgnoreCase))
        {
            profile.AutoMode = AutoBool.Yes;
        }
        else if (ResourceLookup.GetString(345).Equals(autoModeText, StringComparison.OrdinalIgnoreCase))
        {
            profile.AutoMode = AutoBool.No;
        }
        profile.Verbose = ReadBoolAttribute(profileElement.Attributes[ResourceLookup.GetString(319)], profile.Verbose);
        if (int.TryParse(profileElement.Attributes[ResourceLookup.GetString(320)]?.Value, out int bufferSize))
        {
            profile.BufferSize = bufferSize;
        }
        // The name is lower-cased and then compared, ignoring case, with three names; any other
        // text or a missing attribute keeps the current algorithm.
        string? hashAlgName = profileElement.Attributes[ResourceLookup.GetString(321)] is XmlAttribute hashAtr ? StringExtensions.ToStringOrEmpty(hashAtr.Value).ToLowerInvariant() : null;
        if (ResourceLookup.GetString(346).Equals(hashAlgName, StringComparison.OrdinalIgnoreCase))
        {
            profile.HashAlgorithm = HashAlg.SHA1;
        }
        else if (ResourceLookup.GetString(347).Equals(hashAlgName, StringComparison.OrdinalIgnoreCase))
        {
            profile.HashAlgorithm = HashAlg.SHA256;
        }
        else if (ResourceLookup.GetString(348).Equals(hashAlgName, StringComparison.OrdinalIgnoreCase))
        {
            profile.HashAlgorithm = HashAlg.XxHash128;
        }
        // GetString(349) takes precedence over GetString(322) when both are present.
        XmlAttribute? builtInAttribute = profileElement.Attributes[ResourceLookup.GetString(349)] ?? profileElement.Attributes[ResourceLookup.GetString(322)];
        profile.IsBuiltIn = ReadBoolAttribute(builtInAttribute, profile.IsBuiltIn);
        return profile;
    }

    /// <summary>Remember the size of a form under its name so that it is written to the settings file.
    /// If the name already exists, the size will be replaced.</summary>
    public void SetFormSize(string formName, Size size)
    {
        // The suffix GetString(350) is added on both set and get, so callers pass the plain form
        // name.
        FormSizes[formName + ResourceLookup.GetString(350)] = size;
    }

    /// <summary>Return the size which was remembered for the form of the given name, or an empty size.</summary>
    public Size GetFormSize(string langName)
    {
        return DictionaryExtensions.GetValueOrFallback(FormSizes, langName + ResourceLookup.GetString(350), default(Size));
    }

    private static bool ReadBoolAttribute(XmlAttribute? attribute)
    {
        // An absent attribute gives false, and so do "0" and any unrecognized text.
        return IsTrueText(attribute?.Value);
    }

    private static bool ReadBoolAttribute(XmlAttribute? attribute, bool defaultValue)
    {
        // Gives one of three results: true for a true text, false for a false text, or the
        // supplied default for anything else; see ParseBool.
        return ParseBool(attribute?.Value, defaultValue);
    }

    private static bool IsTrueText(string? text)
    {
        // The comparison with GetString(351) ignores case, while "1" must match exactly.
        return text == "1" || StringExtensions.EqualsIgnoreCase(text, ResourceLookup.GetString(351));
    }

    /// <summary>
    /// "1" or GetString(351) gives true, and "0" or GetString(352) gives false. Anything else, including null,
    /// returns defaultValue.
    /// </summary>
    private static bool ParseBool(string? text, bool defaultValue)
    {
        if (text == "1" || StringExtensions.EqualsIgnoreCase(text, ResourceLookup.GetString(351)))
        {
            return true;
        }
        else if (text == "0" || StringExtensions.EqualsIgnoreCase(text, ResourceLookup.GetString(352)))
        {
            return false;
        }
        return defaultValue;
    }

    /// <summary>Pick integer value from XML attribute.</summary>
    /// <param name="attribute">XML attribute (or null).</param>
    /// <param name="defaultValue">Value to be returned when no integer found in the attribute value.</param>
    /// <returns>The value (if valid) or default value given.</returns>
    public static int ReadIntAttribute(XmlAttribute? attribute, int defaultValue)
    {
        // A null attribute is parsed as an empty string, which fails, so the default is returned.
        // For example "42" gives 42 and "4.2" gives the default; parsing uses the current culture.
        if (!int.TryParse(attribute?.Value ?? string.Empty, out int result))
        {
            result = defaultValue;
        }
        return result;
    }

    public static int ParseInt(string sint)
    {
        // The parse result is ignored, and a failure leaves result at 0; for example "12x" gives
        // 0.
        int.TryParse(sint, out int result);
        return result;
    }

    /// <summary>
    /// The flag is the presence of the file GetString(353) in DataFolder. Errors are logged, and the
    /// getter then returns false. Setting true creates an empty file, and setting false deletes it.
    /// </summary>
    public static bool HasCache
    {
        get
        {
            bool exists = false;
            try
            {
                // Reading DataFolder may run its write probe and caches the folder path.
                FilePath dir = DataFolder;
                exists = Directory.Exists(FilePath.ToText(dir)) && File.Exists(FilePath.ToText(dir.Combine(ResourceLookup.GetString(353))));
            }
            catch (Exception ex)
            {
                AppLog.LogError(ResourceLookup.GetString(3) + ex.Message + ResourceLookup.GetString(354));
            }
            return exists;
        }

        set
        {
            try
            {
                FilePath dir = DataFolder;
                FilePath fileCheckUserStatus = dir.Combine(ResourceLookup.GetString(353));
                // Deleting a missing file and creating an existing one are both skipped; if the
                // folder does not exist, File.Create throws and the error is logged.
                if (!value)
                {
                    if (File.Exists(FilePath.ToText(fileCheckUserStatus)))
                    {
                        File.Delete(FilePath.ToText(fileCheckUserStatus));
                    }
                }
                else if (!File.Exists(FilePath.ToText(fileCheckUserStatus)))
                {
                    using (File.Create(FilePath.ToText(fileCheckUserStatus)))
                    {
                        // ignore
                    }
                }
            }
            catch (Exception ex)
            {
                AppLog.LogError(ResourceLookup.GetString(3) + ex.Message + ResourceLookup.GetString(355));
            }
        }
    }

    /// <summary>Initialize a new instance.</summary>
    public SearchSettings()
    {
        // Defaults only: no file is read here, and Instance calls Load afterwards.
        LeftFolder = string.Empty;
        RightFolder = string.Empty;
        OutputFolder = string.Empty;
        ConfirmOnExit = true;
        RememberWindow = true;
        KeepLog = true;
        pluginList = EmptyArray<object>.Empty;
        LastSourceFilter = string.Empty;
        LastTargetFilter = string.Empty;
        recentFolders = [];
        LanguageName = string.Empty;
        // Integer arithmetic: 100 * 9 = 900, and 900 / 10 gives 90.
        HistoryLimit = 100 * 9 / 10;
        // Replaced by the file's lines when ReadConfigLists can read GetString(341).
        ExcludedExtensions = ResourceLookup.GetString(358).Split(';');
        IgnoredNames = [];
        IgnoredFolders = [];
        ProtectedFolders = [];
        // Instance may raise this to at least 20 after loading.
        MinimumFileSize = 4;
        stampName = ResourceLookup.GetString(359);
        FormSizes = new Dictionary<string, Size>();
        LastReportPath = string.Empty;
        ScanProfile = new ScanSettings();
        labels = new Dictionary<string, string>();
        IsPortable = false;
    }

    /// <summary>Get the instance of this class.</summary>
    public static SearchSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SearchSettings();
                instance.Load();
                // For the culture named GetString(356), or when the loaded LastReportPath equals
                // GetString(357), MinimumFileSize is raised to at least 20: 4 becomes 20, while 50
                // stays 50.
                if (CultureInfo.CurrentCulture.Name == ResourceLookup.GetString(356) || instance.LastReportPath == ResourceLookup.GetString(357))
                {
                    instance.MinimumFileSize = Math.Max(instance.MinimumFileSize, 20);
                }
            }
            return instance;
        }
    }

    internal static string ToDotExtension(string extension)
    {
        // Adds a leading dot when missing and lower-cases with the current culture: "TXT" gives
        // ".txt", ".Log" gives ".log" and an empty string gives ".".
        return (extension.FirstOrDefault() == '.' ? extension : "." + extension).ToLower();
    }
}
