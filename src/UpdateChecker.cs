/*
 * Checks an HTTP update server for new versions, data files and key lists, and installs what it
 * downloads. Public methods start background requests: a version request whose reply fills
 * AvailableVersion and ReleaseNotes, a key-list request whose reply replaces KnownKeys, and an
 * update-info request whose XML manifest drives, in order, deleting obsolete files and then
 * downloading the key file, language files, other files and a full zip package. Downloads are kept
 * under a temporary update folder. They are installed either by starting an executable or by
 * moving the application folder into a backup folder and extracting a zip over it, with the backup
 * restored if that fails. Instance state (Manifest, AvailableVersion, DownloadedFilePath,
 * KnownKeys, PendingKeyFiles) carries results from one step to the next, so DownloadUpdate or
 * TryFindDownloadedUpdate must set DownloadedFilePath before InstallDownloadedUpdate can use it.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.CSharp.RuntimeBinder;

internal sealed class UpdateChecker
{
    /// <summary>
    /// Subfolder of the temp directory where ProcessForcedZipPackageUpdatesAsync puts one folder
    /// per package version. It is separate from the looked-up update folder that DownloadUpdate,
    /// TryFindDownloadedUpdate and HandleResponse use.
    /// </summary>
    private const string UpdateFolderName = "DuplicateSameFilesSearcher";

    /// <summary>
    /// Holds the result of the last CheckLicense call and stays false until CheckLicense has run at
    /// least once.
    /// </summary>
    private static bool licenseValid;
    /// <summary>
    /// Caches the write-access probe for the process lifetime; null means not probed yet.
    /// HasWriteAccess stores false before probing, so a probe that throws is also cached as false.
    /// </summary>
    private static bool? hasWriteAccess;

    // The setting DuplicateSearcher_UpdateUrl (e.g. "http://127.0.0.1:8765/") points the program at another update server.
    private static readonly string defaultServerUrl = Environment.GetEnvironmentVariable("DuplicateSearcher_UpdateUrl") ?? ResourceLookup.GetString(244);
    private static string[] serverUrls =
    {
        ResourceLookup.GetString(244),
        ResourceLookup.GetString(245),
        ResourceLookup.GetString(246)
    };

    /// <summary>
    /// AppFolderPath and HomePageUrl read the same looked-up string and so hold the same value.
    /// OpenDocumentation and OpenAppFolder use AppFolderPath as a base URL, not as a file path.
    /// </summary>
    public static readonly string AppFolderPath = ResourceLookup.GetString(247);
    public static readonly string HomePageUrl = ResourceLookup.GetString(247);
    public static readonly string DownloadPageUrl = ResourceLookup.GetString(248);

    /// <summary>
    /// Starts true and is changed only by DetectFeatureStatus, which sets it from the output of an
    /// external program.
    /// </summary>
    public bool IsFeatureActive
    {
        get;
        private set;
    } = true;

    private static string DefaultServerUrl => defaultServerUrl;

    /// <summary>
    /// These relative paths are resolved against ServerUrl through CombineUrl, so each request goes
    /// to the server chosen by the environment variable when that variable is set.
    /// </summary>
    private static string KeyListPath => ResourceLookup.GetString(156);

    private static string UpdateInfoPath => ResourceLookup.GetString(157);

    private static string FileDownloadPath => ResourceLookup.GetString(158);

    private static string ErrorReportPath => ResourceLookup.GetString(159);

    private string KeyFileExtension => ResourceLookup.GetString(160);

    private string KeyListHeader => ResourceLookup.GetString(161);

    /// <summary>
    /// Maps each key to an active flag. It stays null until LoadKeysFromFiles or ParseKeyList fills
    /// it. Every entry this class adds is true, and only true entries are written or returned.
    /// </summary>
    private Dictionary<Guid, bool> KnownKeys { get; set; }

    /// <summary>
    /// Records the file at which LoadKeysFromFiles stopped. SaveKeys compares it with the settings
    /// file path to decide whether that file still needs the keys written.
    /// </summary>
    private string LoadedKeyFile { get; set; }

    public UpdateManifest Manifest { get; private set; }

    private string KeyFileEntrySuffix => ResourceLookup.GetString(162);

    public Version AvailableVersion { get; private set; }

    public string AvailableVersionTag { get; private set; } = string.Empty;

    public IList<string> ReleaseNotes { get; private set; } = Array.Empty<string>();

    public string DownloadedFilePath { get; private set; } = string.Empty;

    public event Action<string> MessageLogged;

    public string ServerUrl => DefaultServerUrl;

    /// <summary>
    /// Files queued for WriteKeyFiles; null means nothing is queued. It is set when a fetched key
    /// list differs from the known one, or by SaveKeys.
    /// </summary>
    private IEnumerable<string> PendingKeyFiles { get; set; }

    /// <summary>
    /// Fills the form fields for the key-list request and returns its URL. The first language field
    /// always holds the culture's two-letter code. The next field holds the same code unless the
    /// alternate language is in use, in which case a looked-up string replaces it.
    /// RequestHistoryAsync and FetchKeyListAsync both post to this URL with these fields.
    /// </summary>
    private string BuildKeyListRequest(string key, out Dictionary<string, string> formData)
    {
        var language = Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
        if (Localizer.UsesAlternateLanguage())
        {
            language = ResourceLookup.GetString(163);
        }

        formData = new Dictionary<string, string>
        {
            { ResourceLookup.GetString(164), key },
            { ResourceLookup.GetString(165), Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName },
            { ResourceLookup.GetString(166), language },
            { ResourceLookup.GetString(167), ProductInfo.VersionNumber },
            { ResourceLookup.GetString(168), Program.InformationalVersion },
            { ResourceLookup.GetString(169), Environment.Version.ToString() },
            { ResourceLookup.GetString(170), Environment.OSVersion.Version.ToString() },
            { ResourceLookup.GetString(171), "1" }
        };
        return CombineUrl(ServerUrl, KeyListPath);
    }

    /// <summary>
    /// The state object is passed through unchanged. A null state marks an automatic check in
    /// HandleResponse. onRequestDone runs only after a non-empty reply has been handled, and not at
    /// all when the request fails.
    /// </summary>
    public void SendRequestInBackground(object state, string key, Action<object> onRequestDone)
    {
        BackgroundTasks.RunLogged(async () => await RequestHistoryAsync(state, key, onRequestDone));
    }

    private async Task RequestHistoryAsync(object state, string key, Action<object> onRequestDone)
    {
        // Exceptions are logged here and never reach the caller, so a failed check looks the same
        // as a reply with no content.
        try
        {
            var responseString = await PostFormAsync(BuildKeyListRequest(key, out var formData), formData);

            if (StringExtensions.HasValue(responseString))
            {
                HandleResponse(responseString, state);
                onRequestDone?.Invoke(state);
            }
        }
        catch (WebException e)
        {
            AppLog.LogError("WebExcept " + e.Message + " in RunRequestHistoryInBackground");
        }
        catch (Exception e)
        {
            AppLog.LogError("Error " + e.Message + " in RunRequestHistoryInBackground");
        }
    }

    public void RequestKeyList(string key)
    {
        BackgroundTasks.RunLogged(async () => await FetchKeyListAsync(key));
    }

    /// <summary>
    /// Fetches the key list; failures are ignored without logging. An empty reply leaves KnownKeys
    /// as it was.
    /// </summary>
    private async Task FetchKeyListAsync(string key)
    {
        try
        {
            var url = BuildKeyListRequest(key, out var formData);
            // This extra field is the only difference from the request RequestHistoryAsync sends
            // to the same URL.
            formData.Add("cs", "1");
            var responseString = await PostFormAsync(url, formData);
            if (StringExtensions.HasValue(responseString))
            {
                ParseKeyList(responseString);
            }
        }
        catch (WebException)
        {
        }
        catch (Exception)
        {
        }
    }

    public void StartRequestUpdateInfo()
    {
        BackgroundTasks.RunLogged(RequestUpdateInfo);
    }

    /// <summary>
    /// Being async void, this method hands control back to BackgroundTasks.RunLogged at its first
    /// await, and that caller does not observe the rest. Every exception therefore has to be caught
    /// inside the method.
    /// </summary>
    private async void RequestUpdateInfo()
    {
        try
        {
            var infoData = new Dictionary<string, string>
            {
                ["appId"] = StringExtensions.ToStringSafe(GetAssemblyGuid()),
                ["version"] = ProductInfo.VersionNumber,
                ["versionEx"] = Program.InformationalVersion,
                ["netversion"] = Environment.Version.ToString(),
                ["osversion"] = Environment.OSVersion.Version.ToString()
            };

            // License fields are sent only when a current license exists. The issue, expiry and
            // hash fields are sent only when that license also has an expiration.
            var licenseItem = LicenseStore.GetCurrent();
            if (licenseItem != null)
            {
                infoData["lf.id"] = licenseItem.GetId().ToString();
            }

            if (licenseItem != null && licenseItem.HasExpiration())
            {
                infoData["lf.IssueDate"] = StringExtensions.ToStringSafe(licenseItem.GetIssueDate());
                infoData["lf.ExpDate"] = StringExtensions.ToStringSafe(licenseItem.GetExpirationDate());
                infoData["lf.Nc"] = "true";
                infoData["lf.Exp"] = licenseItem.IsExpired().ToString();
                infoData["lf.sha1"] = StringExtensions.ToStringSafe(licenseItem.GetSha1());
            }

            // Both culture names are joined with a semicolon, for example "en-US;de-DE" for
            // English formatting with a German interface.
            infoData["culture"] = CultureInfo.CurrentCulture.Name + ";" + CultureInfo.CurrentUICulture.Name;

            var responseString = await PostFormAsync(CombineUrl(ServerUrl, UpdateInfoPath), infoData);

            // A failed post returns an empty string, and ParseManifest returns null for it. A
            // failure therefore keeps the previous Manifest and skips every file step.
            var informationOnUpdate = ParseManifest(responseString);
            if (informationOnUpdate != null)
            {
                Manifest = informationOnUpdate;
                await ApplyManifestAsync();
            }
        }
        catch (WebException e)
        {
            AppLog.LogError("Error " + e.Message + " in BeginRequestUpdateInfo");
        }
        catch (Exception e)
        {
            AppLog.LogError("Error " + e.Message + " in BeginRequestUpdateInfo");
        }
    }

    /// <summary>
    /// Returns null for blank text or XML that cannot be parsed. Parse errors are logged rather
    /// than thrown, so RequestUpdateInfo treats them like an empty reply.
    /// </summary>
    private static UpdateManifest ParseManifest(string responseString)
    {
        if (StringExtensions.IsNullOrWhiteSpace(responseString))
        {
            return null;
        }

        try
        {
            return UpdateManifest.FromXml(XDocument.Parse(responseString).Root);
        }
        catch (Exception e)
        {
            AppLog.LogError(ResourceLookup.GetString(3) + e.Message + ResourceLookup.GetString(172));
            return null;
        }
    }

    /// <summary>
    /// Reads Manifest once into a local so every step works on the same manifest. Obsolete files
    /// are deleted before any download. Each later step picks its files from the same list,
    /// skipping obsolete entries, and runs only after the previous step has finished.
    /// </summary>
    private async Task ApplyManifestAsync()
    {
        var manifest = Manifest;
        if (manifest == null)
        {
            return;
        }

        DeleteObsoleteFiles(manifest);
        await UpdateKeyFileAsync(manifest);
        await UpdateLanguagesAsync(manifest);
        await UpdateFilesAsync(manifest);
        await ProcessForcedZipPackageUpdatesAsync(manifest);
    }

    /// <summary>
    /// Each obsolete entry is looked up in three places: the data folder for Data files, and the
    /// root and base directories for Application files. Kind Any matches all three. A file is
    /// deleted only when the manifest gives no hash or the local hash matches it. For example, an
    /// obsolete Data file with a hash is removed from the data folder only when its content is
    /// exactly that version.
    /// </summary>
    private static void DeleteObsoleteFiles(UpdateManifest manifest)
    {
        var targets = new[]
        {
            new PathTypePair<FilePath, UpdateFile.FileKind>(SearchSettings.DataFolder, UpdateFile.FileKind.Data),
            new PathTypePair<FilePath, UpdateFile.FileKind>(FileLocator.RootDirectory, UpdateFile.FileKind.Application),
            new PathTypePair<FilePath, UpdateFile.FileKind>(FileLocator.BaseDirectory, UpdateFile.FileKind.Application)
        };
        var anyKind = UpdateFile.FileKind.Any;

        foreach (var file in manifest.Files.Where(updateFile => updateFile.IsObsolete).ToArray())
        {
            foreach (var target in targets)
            {
                try
                {
                    // The path is built before the kind test, so a file name that cannot be
                    // combined is logged once for each of the three targets. One target failing
                    // does not stop the others.
                    var filePath = target.Path.Combine(file.FileName);
                    if (file.Kind == anyKind || file.Kind == target.Type)
                    {
                        if (File.Exists(FilePath.ToText(filePath)))
                        {
                            // An empty manifest hash deletes the file whatever its content.
                            // Otherwise the comparison ignores case, because ComputeSha1 returns
                            // upper-case hex.
                            if (StringExtensions.IsNullOrEmpty(file.Sha1)
                                || file.Sha1.Equals(ComputeFileSha1(FilePath.ToText(filePath)), StringComparison.OrdinalIgnoreCase))
                            {
                                File.Delete(FilePath.ToText(filePath));
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    AppLog.LogError(ResourceLookup.GetString(3) + e.Message + ResourceLookup.GetString(173));
                }
            }
        }
    }

    /// <summary>
    /// The key file is the first non-obsolete entry whose name ends with the looked-up extension.
    /// The download is skipped when the current license's hash already equals the manifest hash, or
    /// when ShouldSkipDownload says to keep the local file. Otherwise it needs a missing, expired
    /// or invalid license, or an expiring license whose key-file date is older than the manifest's
    /// Modified time.
    /// </summary>
    private async Task UpdateKeyFileAsync(UpdateManifest manifest)
    {
        var keyFileInfo = manifest.Files.FirstOrDefault(arg0 => !arg0.IsObsolete
                                                                && arg0.FileName.EndsWith(ResourceLookup.GetString(1468),
                                                                                          StringComparison.OrdinalIgnoreCase));
        if (keyFileInfo == null)
        {
            return;
        }

        var licenseItem = LicenseStore.GetCurrent();
        if (licenseItem != null && StringExtensions.EqualsIgnoreCase(licenseItem.GetSha1(), keyFileInfo.Sha1))
        {
            return;
        }

        var targetDirectory = SearchSettings.DataFolder;
        if (ShouldSkipDownload(keyFileInfo, targetDirectory))
        {
            return;
        }

        // When the license is missing, expired or invalid, the file is downloaded at once. A valid
        // license is only replaced when it has an expiration and the server copy is newer.
        var needsUpdate = licenseItem == null || licenseItem.IsExpired() || !licenseItem.IsValid();
        if (!needsUpdate)
        {
            needsUpdate = licenseItem.HasExpiration() && licenseItem.GetKeyFileDate() < keyFileInfo.Modified;
        }

        if (!needsUpdate)
        {
            return;
        }

        try
        {
            await DownloadAndSaveUpdateFileAsync(keyFileInfo, targetDirectory);
        }
        catch (Exception e)
        {
            AppLog.LogError("Error " + e.Message + " by downloading or applying keyfile update");
        }
    }

    /// <summary>
    /// Returns true when the local file should be kept. A missing file returns SkipIfMissing. A
    /// negative ReplacesSize turns the size test off. Otherwise a size mismatch keeps the local
    /// file, for example ReplacesSize 1000 against a local file of 1200 bytes. An empty local hash
    /// means the file could not be read, so it downloads. A hash equal to the target is already
    /// current and is kept. A ReplacesSha1 that differs from the local hash also keeps the file.
    /// Exceptions return false, which means download.
    /// </summary>
    private static bool ShouldSkipDownload(UpdateFile fileInfo, FilePath directory)
    {
        try
        {
            var localPath = directory.Combine(fileInfo.LocalFileName);
            var localFile = new FileInfo(FilePath.ToText(localPath));
            if (!localFile.Exists)
            {
                return fileInfo.SkipIfMissing;
            }

            if (fileInfo.ReplacesSize >= 0L && fileInfo.ReplacesSize != localFile.Length)
            {
                return true;
            }

            var localHash = ComputeFileSha1(FilePath.ToText(localPath));
            // ComputeFileSha1 returns an empty string when the file cannot be read. In that case
            // the download goes ahead instead of trusting the earlier size test.
            if (StringExtensions.IsNullOrEmpty(localHash))
            {
                return false;
            }

            if (StringExtensions.HasValue(fileInfo.Sha1) && localHash.Equals(fileInfo.Sha1, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            if (StringExtensions.HasValue(fileInfo.ReplacesSha1) && !localHash.Equals(fileInfo.ReplacesSha1, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }
        catch (Exception e)
        {
            AppLog.LogError(e, ResourceLookup.GetString(174));
            return false;
        }
    }

    /// <summary>
    /// Returns the local path when the file is already current or has just been written, and null
    /// when the download was rejected or threw. The target folder is created only after
    /// GetFileAsync has checked the size and hash, and an existing file of the same name is
    /// overwritten.
    /// </summary>
    private async Task<string> DownloadAndSaveUpdateFileAsync(UpdateFile fileInfo, FilePath newVersionDirectory)
    {
        if (ShouldSkipDownload(fileInfo, newVersionDirectory))
        {
            return FilePath.ToText(newVersionDirectory.Combine(fileInfo.LocalFileName));
        }

        try
        {
            var sendData = await GetFileAsync(fileInfo);

            if (sendData?.Data != null)
            {
                var newFilePath = FilePath.ToText(newVersionDirectory.Combine(fileInfo.LocalFileName));
                Directory.CreateDirectory(FilePath.ToText(newVersionDirectory));
                File.WriteAllBytes(newFilePath, sendData.Data);
                return newFilePath;
            }
        }
        catch (Exception e)
        {
            AppLog.LogError(e, "DownloadAndSaveUpdateFileAsync");
        }

        return null;
    }

    /// <summary>
    /// Picks language files by a looked-up file extension and downloads those whose names match the
    /// user's cultures. The dictionary file is handled at the end, even when there are no language
    /// files.
    /// </summary>
    private async Task UpdateLanguagesAsync(UpdateManifest manifest)
    {
        var languageFiles = manifest.Files
                                    .Where(updateFile => !updateFile.IsObsolete
                                                   && updateFile.FileName.EndsWith(ResourceLookup.GetString(2082),
                                                                             StringComparison.OrdinalIgnoreCase))
                                    .ToArray();
        if (languageFiles.Length > 0)
        {
            // Collects the default language code and six name forms of the formatting culture, the
            // UI culture and their parents. The loop runs at most 10 levels. It stops once either
            // parent has an empty Name, which is the invariant culture. For de-DE it adds the
            // de-DE names, then the de names, and stops, so the invariant culture's names are
            // never added.
            var cultures = new HashSet<string>
            {
                Localizer.DefaultLanguageCode
            };
            var currentCulture = CultureInfo.CurrentCulture;
            var currentUICulture = CultureInfo.CurrentUICulture;
            var remainingLevels = 10;
            do
            {
                cultures.Add(currentCulture.EnglishName);
                cultures.Add(currentCulture.ThreeLetterISOLanguageName);
                cultures.Add(currentCulture.ThreeLetterWindowsLanguageName);
                cultures.Add(currentCulture.Name);
                cultures.Add(currentCulture.NativeName);
                cultures.Add(currentCulture.TwoLetterISOLanguageName);

                cultures.Add(currentUICulture.EnglishName);
                cultures.Add(currentUICulture.ThreeLetterISOLanguageName);
                cultures.Add(currentUICulture.ThreeLetterWindowsLanguageName);
                cultures.Add(currentUICulture.Name);
                cultures.Add(currentUICulture.NativeName);
                cultures.Add(currentUICulture.TwoLetterISOLanguageName);
                currentCulture = currentCulture.Parent;
                currentUICulture = currentUICulture.Parent;
                remainingLevels--;
            } while (remainingLevels > 0 && (StringExtensions.HasValue(currentCulture.Name) && StringExtensions.HasValue(currentUICulture.Name)));

            // A file matches when its base name contains a culture string, a culture string
            // contains its base name, or its Culture field equals one exactly. The substring tests
            // are case-sensitive. For example, "de.xml" matches because "de-DE" contains "de".
            var matchingLanguageFiles = languageFiles
                                       .Select(updateFile => new NamedFile<string, UpdateFile>(Path.GetFileNameWithoutExtension(updateFile.FileName), updateFile))
                                       .ToArray()
                                       .Where(namedFile => cultures.Any(culture => namedFile.Lang.Contains(culture)
                                                                              || culture.Contains(namedFile.Lang)
                                                                              || namedFile.FileInfo.Culture == culture))
                                       .Select(namedFile => namedFile.FileInfo)
                                       .ToArray();
            foreach (var languageFile in matchingLanguageFiles)
            {
                await ApplyLanguageAsync(languageFile);
            }
        }

        // UpdateFileAsync returns at once when no dictionary entry exists, so a manifest without
        // one needs no special case.
        var dictionaryFile = manifest.Files.FirstOrDefault(updateFile => !updateFile.IsObsolete
                                                                   && updateFile.FileName.EndsWith(Localizer.DictionaryFileExtension,
                                                                                             StringComparison.OrdinalIgnoreCase));
        await UpdateFileAsync(dictionaryFile);
    }

    /// <summary>
    /// Returns null for text that is not a version. A null right operand makes Version's &lt; and
    /// &gt; comparisons false, so an unparseable server version never counts as newer.
    /// </summary>
    private static Version TryParseVersion(string text)
    {
        Version.TryParse(text, out var version);
        return version;
    }

    /// <summary>
    /// Downloads the dictionary file unless the local dictionary was written at or after the
    /// manifest's Modified time. It returns false only for a null entry or a skipped file, and true
    /// whenever a download was attempted, whether or not it worked.
    /// </summary>
    private async Task<bool> UpdateFileAsync(UpdateFile fileInfo)
    {
        if (fileInfo == null)
        {
            return false;
        }

        AppLog.TraceMessage("Updating " + fileInfo.FileName);
        var localFile = Localizer.DictionaryFile;
        // The comparison uses UTC on both sides. For example, a local file written at 10:00 UTC is
        // kept when the manifest says 09:00 UTC.
        if (localFile != null && localFile.Exists && localFile.LastWriteTimeUtc >= fileInfo.Modified)
        {
            AppLog.TraceMessage(string.Format("Updating {0} skipped because {1:s} > {2:s}",
                                              fileInfo.FileName,
                                              localFile.LastWriteTimeUtc,
                                              fileInfo.Modified));
            return false;
        }

        var targetDirectory = SearchSettings.DataFolder;
        // Application and Any files go to the root directory only when the root is writable and
        // the cache can be written. Otherwise they go to the data folder with everything else.
        if (HasWriteAccess() && SearchSettings.CanWriteCache())
        {
            if (fileInfo.Kind == UpdateFile.FileKind.Application || fileInfo.Kind == UpdateFile.FileKind.Any)
            {
                targetDirectory = FileLocator.RootDirectory;
            }
        }

        AppLog.TraceMessage(string.Format("Target dir: '{0}'", targetDirectory));

        try
        {
            await DownloadAndSaveUpdateFileAsync(fileInfo, targetDirectory);
            return true;
        }
        catch (Exception e)
        {
            AppLog.LogError("Error " + e.Message + " by downloading or applying language update");
        }

        return true;
    }

    /// <summary>
    /// Skips the download when the installed language has a version, that version is not older than
    /// the server's, and its Modified time is not older either. For example, installed 1.3 against
    /// server 1.3 with a newer server date still downloads. When the server version cannot be
    /// parsed, only the date decides.
    /// </summary>
    private async Task<bool> ApplyLanguageAsync(UpdateFile fileInfo)
    {
        var installedLanguage = Localizer.FindLanguage(Path.GetFileNameWithoutExtension(fileInfo.FileName));
        if (installedLanguage?.Version != null
            && !(installedLanguage.Version < TryParseVersion(fileInfo.Version))
            && !(installedLanguage.Modified < fileInfo.Modified))
        {
            return false;
        }

        var targetDirectory = SearchSettings.DataFolder;
        if (HasWriteAccess() && SearchSettings.CanWriteCache())
        {
            if (fileInfo.Kind == UpdateFile.FileKind.Application || fileInfo.Kind == UpdateFile.FileKind.Any)
            {
                targetDirectory = FileLocator.RootDirectory;
            }
        }

        try
        {
            await DownloadAndSaveUpdateFileAsync(fileInfo, targetDirectory);
            return true;
        }
        catch (Exception e)
        {
            AppLog.LogError("Error " + e.Message + " by downloading or applying language update");
        }

        return false;
    }

    /// <summary>
    /// Handles the rest of the manifest: non-obsolete entries that are not key, language or
    /// dictionary files. Application files need write access to the root and are skipped without
    /// it. Every other kind, including Any, goes to the data folder, unlike UpdateFileAsync, where
    /// Any can go to the root.
    /// </summary>
    private async Task UpdateFilesAsync(UpdateManifest manifest)
    {
        var files = manifest.Files
                            .Where(updateFile => !updateFile.IsObsolete)
                            .Where(updateFile => !updateFile.FileName.EndsWith(ResourceLookup.GetString(1468), StringComparison.OrdinalIgnoreCase))
                            .Where(updateFile => !updateFile.FileName.EndsWith(ResourceLookup.GetString(2082), StringComparison.OrdinalIgnoreCase))
                            .Where(updateFile => !updateFile.FileName.EndsWith(Localizer.DictionaryFileExtension, StringComparison.OrdinalIgnoreCase))
                            .ToArray();
        foreach (var fileInfo in files)
        {
            var targetDirectory = SearchSettings.DataFolder;
            if (fileInfo.Kind == UpdateFile.FileKind.Application)
            {
                if (!HasWriteAccess())
                {
                    continue;
                }

                targetDirectory = FileLocator.RootDirectory;
            }

            await DownloadAndSaveUpdateFileAsync(fileInfo, targetDirectory);
        }
    }

    /// <summary>
    /// Installs a full zip package only when the manifest's application version parses, is newer
    /// than the running assembly and is marked as a full package, and the root is writable. The
    /// package is downloaded into a version folder under the temp directory and extracted over the
    /// application. Errors are logged and do not reach RequestUpdateInfo.
    /// </summary>
    private async Task ProcessForcedZipPackageUpdatesAsync(UpdateManifest manifest)
    {
        var appFileInfo = manifest.Application;
        if (appFileInfo == null
            || !(TryParseVersion(appFileInfo.Version) > Program.AssemblyVersion)
            || !appFileInfo.IsFullPackage)
        {
            return;
        }

        if (!HasWriteAccess())
        {
            return;
        }

        try
        {
            var tempDirectory = FilePath.GetTempDirectory();
            var updateDirectory = tempDirectory.Combine(UpdateFolderName);
            var fileTargetDirectory = updateDirectory.Combine(appFileInfo.Version);
            Directory.CreateDirectory(FilePath.ToText(fileTargetDirectory));
            // A failed download returns null. ExtractUpdatePackage then sees no zip extension and
            // returns false without touching the application.
            var newFile = await DownloadAndSaveUpdateFileAsync(appFileInfo, fileTargetDirectory);
            ExtractUpdatePackage(newFile);
            // On success ExtractUpdatePackage has already deleted the folder holding the zip, so
            // this test only removes the folder when extraction did not happen or its own cleanup
            // failed.
            if (Directory.Exists(FilePath.ToText(fileTargetDirectory)))
            {
                Directory.Delete(FilePath.ToText(fileTargetDirectory), true);
            }
        }
        catch (Exception e)
        {
            AppLog.LogError("Error " + e.Message + " in ProcessForcedZipPackageUpdatesAsync");
        }
    }

    /// <summary>
    /// Asks the server for one file by name, hash, version and type. The reply is accepted only if
    /// its byte count equals the manifest Size, the server sent a file name, and the SHA-1 of the
    /// bytes matches the manifest hash, ignoring case. For example, a 2048-byte entry answered with
    /// 2000 bytes returns null, and nothing is written.
    /// </summary>
    private async Task<UpdateResult> GetFileAsync(UpdateFile fileInfo)
    {
        if (fileInfo == null)
        {
            return null;
        }

        var formData = new Dictionary<string, string>
        {
            ["appId"] = StringExtensions.ToStringSafe(GetAssemblyGuid()),
            ["Filename"] = fileInfo.FileName,
            ["Sha1"] = fileInfo.Sha1,
            ["Version"] = fileInfo.Version,
            ["Type"] = fileInfo.Type
        };
        var url = CombineUrl(ServerUrl, FileDownloadPath);

        try
        {
            var result = await SendHttpRequestAsync(url, formData);
            if (result.Data != null
                && result.Data.Length == fileInfo.Size
                && StringExtensions.HasValue(result.FileName)
                && StringExtensions.EqualsIgnoreCase(ComputeSha1(result.Data), fileInfo.Sha1))
            {
                return result;
            }
        }
        catch (Exception e)
        {
            AppLog.LogError("Error " + e.Message + " in GetFileAsync");
        }

        return null;
    }

    /// <summary>
    /// A null state marks an automatic check, which lets the parsers pass over a version stored in
    /// settings. A reply starting with a looked-up marker holds a single version tag; any other
    /// reply is a list of lines. When no newer version is known afterwards, old downloads in the
    /// temp update folder are deleted. The run date is recorded only when no exception escapes.
    /// </summary>
    private void HandleResponse(string responseString, object state)
    {
        var isAutomaticCheck = state == null;
        try
        {
            if (responseString.StartsWith(ResourceLookup.GetString(175), StringComparison.Ordinal))
            {
                ParseVersionTag(responseString, isAutomaticCheck);
            }
            else
            {
                ParseVersionList(responseString, isAutomaticCheck);
            }

            // AvailableVersion is never cleared, so once any reply has set it, later replies with
            // nothing newer keep the downloads.
            if (AvailableVersion == null)
            {
                var updateDirectory = FilePath.ToText(FilePath.GetTempDirectory().Combine(ResourceLookup.GetString(176)));
                if (Directory.Exists(updateDirectory))
                {
                    try
                    {
                        Directory.Delete(updateDirectory, true);
                    }
                    catch (Exception e)
                    {
                        AppLog.Info(ResourceLookup.GetString(3) + e.Message);
                    }
                }
            }

            SearchSettings.Instance.LastRunDate = DateTime.Now;
        }
        catch (Exception e)
        {
            AppLog.LogError(ResourceLookup.GetString(3) + e.Message + ResourceLookup.GetString(177));
        }
    }

    /// <summary>
    /// Works through the lines from newest to oldest, using a line prefix picked from three
    /// looked-up strings; the '#' case is tested last and wins. Take prefix P, current version 2.0
    /// and the lines "P 2.2", "fix a", "P 2.1", "fix b", "P 2.0". The result is version 2.2 with
    /// release notes "P 2.2", "fix a", "P 2.1", "fix b". The scan stops at the 2.0 line before that
    /// line is added.
    /// </summary>
    private void ParseVersionList(string responseString, bool isAutomaticCheck)
    {
        Version newestVersion = null;
        string newestVersionText = null;
        var currentVersion = Assembly.GetExecutingAssembly().GetName().Version;
        var notes = new List<string>();
        var linePrefix = ResourceLookup.GetString(143);
        if (responseString.Contains(ResourceLookup.GetString(178)))
        {
            linePrefix = ResourceLookup.GetString(179);
        }

        if (responseString.StartsWith("#"))
        {
            linePrefix = ResourceLookup.GetString(180);
        }

        if (StringExtensions.HasValue(responseString))
        {
            var lines = StringExtensions.SplitByStrings(responseString, ResourceLookup.GetString(181), "\n", StringSplitOptions.None);
            var separators = new[] { ' ' };
            foreach (var line in lines)
            {
                if (line.StartsWith(linePrefix, StringComparison.OrdinalIgnoreCase))
                {
                    // The version is the first space-separated word that contains a dot, so a
                    // heading such as "P 2.2 beta" still gives "2.2".
                    var versionText = line.Split(separators).FirstOrDefault(part => part.Contains("."));
                    if (StringExtensions.HasValue(versionText))
                    {
                        try
                        {
                            var version = MiscExtensions.ParseVersion(versionText);
                            // The first version that is not newer than the running assembly ends
                            // the scan. The list is therefore expected newest-first, and older
                            // entries are never read.
                            if (version <= currentVersion)
                            {
                                break;
                            }

                            if (newestVersion == null)
                            {
                                // On automatic checks, a newest version whose short form equals
                                // the stored LanguageName setting ends the scan without offering
                                // anything. Manual checks ignore that setting.
                                if (isAutomaticCheck && MiscExtensions.ToShortString(version) == SearchSettings.Instance.LanguageName)
                                {
                                    break;
                                }

                                newestVersionText = versionText;
                                newestVersion = version;
                                // A trailing asterisk on the heading line is kept on
                                // AvailableVersionTag but not on AvailableVersion.
                                if (line.EndsWith("*"))
                                {
                                    newestVersionText += "*";
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            AppLog.LogError(ResourceLookup.GetString(3) + e.Message + ResourceLookup.GetString(182));
                        }
                    }
                }

                // Once a newest version is found, every later line is kept as a release note,
                // including lines whose version failed to parse.
                if (newestVersion != null)
                {
                    notes.Add(line.Trim().Replace(ResourceLookup.GetString(183), string.Empty));
                }
            }
        }

        if (newestVersion != null)
        {
            ReleaseNotes = notes;
            AvailableVersion = newestVersion;
            AvailableVersionTag = StringExtensions.ToStringOrEmpty(newestVersionText);
        }
    }

    /// <summary>
    /// Reads one version from the text between a looked-up tag and the next "]". The tag must be
    /// found at an index above 0, so a tag at the very start is not read. The whole reply becomes
    /// the only release note, and AvailableVersionTag is not changed.
    /// </summary>
    private void ParseVersionTag(string responseString, bool isAutomaticCheck)
    {
        Version newestVersion = null;
        var currentVersion = Assembly.GetExecutingAssembly().GetName().Version;
        var notes = new List<string>();
        var versionTag = ResourceLookup.GetString(184);
        var start = responseString.IndexOf(versionTag, StringComparison.Ordinal);
        if (start > 0)
        {
            int end;
            if ((end = responseString.IndexOf("]", start + versionTag.Length, StringComparison.Ordinal)) > 0)
            {
                try
                {
                    start += versionTag.Length;
                    var version = MiscExtensions.ParseVersion(responseString.Substring(start, end - start));
                    if (version > currentVersion)
                    {
                        if (!isAutomaticCheck || MiscExtensions.ToShortString(version) != SearchSettings.Instance.LanguageName)
                        {
                            newestVersion = version;
                            notes.Add(responseString);
                        }
                    }
                }
                catch (Exception e)
                {
                    AppLog.LogError(ResourceLookup.GetString(3) + e.Message + ResourceLookup.GetString(185));
                }
            }
        }

        if (newestVersion != null)
        {
            ReleaseNotes = notes;
            AvailableVersion = newestVersion;
        }
    }

    /// <summary>
    /// Looks in the temp update folder for a subfolder named after the short form of
    /// AvailableVersion. It takes the first file there with either of the two extensions
    /// InstallDownloadedUpdate handles. Directory.GetFiles does not promise an order, so when both
    /// kinds of file are present either may be chosen.
    /// </summary>
    public bool TryFindDownloadedUpdate()
    {
        if (AvailableVersion == null)
        {
            return false;
        }

        var appUpdateDirectory = FilePath.ToText(FilePath.GetTempDirectory().Combine(ResourceLookup.GetString(176)));
        if (!Directory.Exists(appUpdateDirectory))
        {
            return false;
        }

        var entries = Directory.GetDirectories(appUpdateDirectory);
        var currentReleaseEntry = MiscExtensions.ToShortString(AvailableVersion);

        var releaseDirectory = entries.FirstOrDefault(directory => Path.GetFileName(directory) == currentReleaseEntry);
        if (releaseDirectory == null)
        {
            return false;
        }

        foreach (var file in Directory.GetFiles(releaseDirectory))
        {
            if (file.EndsWith(ResourceLookup.GetString(186), StringComparison.OrdinalIgnoreCase)
                || file.EndsWith(ResourceLookup.GetString(187), StringComparison.OrdinalIgnoreCase))
            {
                DownloadedFilePath = file;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Downloads the release package with a plain GET request. When both the cache and the root are
    /// writable, a different looked-up package kind is requested. The callback runs on the
    /// background task: with the save result after data arrived, and with false after a failure or
    /// an empty reply.
    /// </summary>
    public void DownloadUpdate(Action<bool> onDownloaded)
    {
        // The URL format takes the server, the package kind, the product version and the runtime
        // version, in that order.
        var packageKind = ResourceLookup.GetString(188);
        if (SearchSettings.CanWriteCache() && HasWriteAccess())
        {
            packageKind = ResourceLookup.GetString(16);
        }

        var url = string.Format(ResourceLookup.GetString(189),
                                DefaultServerUrl,
                                packageKind,
                                ProductInfo.VersionNumber,
                                Environment.Version);
        BackgroundTasks.RunLogged(async () =>
        {
            try
            {
                var result = await SendHttpRequestAsync(url);
                var data = result.Data;
                if (data != null && data.Length > 0)
                {
                    SaveDownloadedUpdate(result.Data, result.FileName, onDownloaded);
                    return;
                }
            }
            catch (WebException)
            {
            }
            catch (Exception e)
            {
                AppLog.LogError("Error " + e.Message + " by downloading of the new version");
            }

            // A failed request or one without data is reported as not saved.
            onDownloaded?.Invoke(false);
        });
    }

    /// <summary>
    /// Saves the package as temp update folder, version folder, file name, and invokes the callback
    /// exactly once with the result. An existing file is deleted first. When it is locked, a
    /// numbered name is tried instead: "setup.exe" becomes the base name followed by a looked-up
    /// string, "2", "]" and ".exe", then 3, and so on, until a name is free or can be deleted.
    /// </summary>
    private void SaveDownloadedUpdate(byte[] data, string fileName, Action<bool> onSaved)
    {
        if (data == null || StringExtensions.IsNullOrEmpty(fileName))
        {
            onSaved?.Invoke(false);
            return;
        }

        var targetDirectory = FilePath.GetTempDirectory().Combine(ResourceLookup.GetString(176));
        var saved = false;
        try
        {
            // Without an AvailableVersion the file goes straight into the update folder.
            // TryFindDownloadedUpdate looks only in version subfolders, so it will not find such a
            // file later.
            if (AvailableVersion != null)
            {
                targetDirectory = targetDirectory.Combine(MiscExtensions.ToShortString(AvailableVersion));
            }

            Directory.CreateDirectory(FilePath.ToText(targetDirectory));
            var targetPath = FilePath.ToText(targetDirectory.Combine(fileName));
            var counter = 2;
            while (File.Exists(targetPath))
            {
                try
                {
                    File.Delete(targetPath);
                }
                catch (IOException)
                {
                    var alternativeName = Path.GetFileNameWithoutExtension(fileName)
                                          + ResourceLookup.GetString(190)
                                          + counter.ToString(CultureInfo.InvariantCulture)
                                          + "]"
                                          + Path.GetExtension(fileName);
                    targetPath = FilePath.ToText(targetDirectory.Combine(alternativeName));
                    counter++;
                }
            }

            File.WriteAllBytes(targetPath, data);
            saved = true;
            DownloadedFilePath = targetPath;
        }
        catch (Exception e)
        {
            AppLog.LogError(ResourceLookup.GetString(3) + e.Message + ResourceLookup.GetString(191));
        }

        onSaved?.Invoke(saved);
    }

    /// <summary>
    /// Probes by creating a file with a new GUID name in the root directory.
    /// FileOptions.DeleteOnClose removes it again when the stream is disposed. The result is
    /// cached, so permission changes made after the first call are not seen.
    /// </summary>
    public static bool HasWriteAccess()
    {
        if (hasWriteAccess.HasValue)
        {
            return hasWriteAccess.Value;
        }

        hasWriteAccess = false;
        try
        {
            var rootDirectory = FileLocator.RootDirectory;
            using (new FileStream(FilePath.ToText(rootDirectory.Combine(Guid.NewGuid().ToString())),
                                  FileMode.Create,
                                  FileAccess.ReadWrite,
                                  FileShare.None,
                                  8,
                                  FileOptions.DeleteOnClose))
            {
                hasWriteAccess = true;
                return true;
            }
        }
        catch (Exception e)
        {
            AppLog.TraceMessage(ResourceLookup.GetString(3) + e.Message + ResourceLookup.GetString(192));
        }

        return false;
    }

    /// <summary>
    /// Clears the attributes of a folder, its files and all its subfolders. Directory.Delete with
    /// recursion fails on read-only files, so callers run this first. Each item that cannot be
    /// changed is logged, and the walk goes on.
    /// </summary>
    private static void ResetAttributes(DirectoryInfo directory)
    {
        if (!directory.Exists)
        {
            return;
        }

        try
        {
            directory.Attributes = FileAttributes.Normal;
        }
        catch (Exception e)
        {
            AppLog.LogError(string.Format(ResourceLookup.GetString(193), e.Message, directory));
        }

        foreach (var file in directory.GetFiles())
        {
            try
            {
                file.Attributes = FileAttributes.Normal;
            }
            catch (Exception e)
            {
                AppLog.LogError(string.Format(ResourceLookup.GetString(194), e.Message, file));
            }
        }

        foreach (var subDirectory in directory.GetDirectories())
        {
            ResetAttributes(subDirectory);
        }
    }

    /// <summary>
    /// Runs only when the cache cannot be written but the root can. It deletes a looked-up folder
    /// from both the root and the base directory, but never the folder that is the current data
    /// folder. All errors are ignored.
    /// </summary>
    public static void RemoveOldUpdateFolders()
    {
        try
        {
            if (!SearchSettings.CanWriteCache() && HasWriteAccess())
            {
                var folder = FileLocator.RootDirectory.Combine(ResourceLookup.GetString(195));
                if (Directory.Exists(FilePath.ToText(folder)) && !folder.EqualsPath(SearchSettings.DataFolder))
                {
                    Directory.Delete(FilePath.ToText(folder), true);
                }

                folder = FileLocator.BaseDirectory.Combine(ResourceLookup.GetString(195));
                if (Directory.Exists(FilePath.ToText(folder)) && !folder.EqualsPath(SearchSettings.DataFolder))
                {
                    Directory.Delete(FilePath.ToText(folder), true);
                }
            }
        }
        catch
        {
        }
    }

    /// <param name="keepDownloads">Leaves the temp update folder alone, as the backup before an install must: it holds the package.</param>
    public static void CleanupTemporaryFiles(bool keepDownloads = false)
    {
        // The update folder is removed unless keepDownloads is set. A failure there does not stop
        // the backup and delete-list cleanup that follows.
        var updateDirectory = FilePath.GetTempDirectory().Combine(ResourceLookup.GetString(176));
        try
        {
            if (!keepDownloads && Directory.Exists(FilePath.ToText(updateDirectory)))
            {
                Directory.Delete(FilePath.ToText(updateDirectory), true);
            }
        }
        catch (Exception)
        {
        }

        try
        {
            var rootDirectory = FileLocator.RootDirectory;
            var backupDirectory = FilePath.ToText(rootDirectory.Combine(ResourceLookup.GetString(196)));
            if (Directory.Exists(backupDirectory))
            {
                ResetAttributes(new DirectoryInfo(backupDirectory));
                Directory.Delete(backupDirectory, true);
            }

            // Files in the stale folder are deleted once their last write time is more than 15
            // days old. A file written 16 days ago goes; one written 10 days ago stays.
            var staleDirectory = FileLocator.BaseDirectory.Combine(ResourceLookup.GetString(197));
            if (DirectoryHelper.Exists(FilePath.ToText(staleDirectory)))
            {
                var now = DateTime.UtcNow;
                var staleFiles = Directory.EnumerateFiles(FilePath.ToText(staleDirectory))
                                          .Where(staleFile => (now - File.GetLastWriteTimeUtc(staleFile)).TotalDays > 15d);
                foreach (var file in staleFiles)
                {
                    FileAttributeHelper.DeleteFile(file);
                }
            }

            // Each non-blank line of the delete list is a search pattern for the root's top level.
            // Matching files are deleted, and only when no file matches are matching folders
            // deleted recursively. For example, a line "*.old" removes root files ending in
            // ".old". The list file itself is deleted at the end, so it is processed once.
            var deleteListFile = rootDirectory.Combine(ResourceLookup.GetString(198));
            if (!File.Exists(FilePath.ToText(deleteListFile)))
            {
                return;
            }

            foreach (var entry in File.ReadAllLines(FilePath.ToText(deleteListFile)))
            {
                try
                {
                    if (StringExtensions.IsNullOrWhiteSpace(entry))
                    {
                        continue;
                    }

                    var files = Directory.GetFiles(FilePath.ToText(rootDirectory), entry);
                    foreach (var file in files)
                    {
                        FileAttributeHelper.DeleteFile(file);
                    }

                    if (files.Length == 0)
                    {
                        foreach (var directory in Directory.GetDirectories(FilePath.ToText(rootDirectory), entry))
                        {
                            Directory.Delete(directory, true);
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failing line is written to the console and the next line is still
                    // processed.
                    Console.WriteLine(e);
                }
            }

            FileAttributeHelper.DeleteFile(FilePath.ToText(deleteListFile));
        }
        catch (Exception e)
        {
            AppLog.LogError(ResourceLookup.GetString(3) + e.Message + ResourceLookup.GetString(199));
        }
    }

    /// <summary>
    /// Returns true after starting an installer or after extracting a package, and false when
    /// DownloadedFilePath has neither handled extension. A zip whose name has the looked-up prefix
    /// is first searched for an installer entry with the same prefix. That entry is extracted next
    /// to the zip and becomes DownloadedFilePath, so the installer branch starts it. Errors while
    /// extracting or starting are logged and rethrown.
    /// </summary>
    public bool InstallDownloadedUpdate()
    {
        if (DownloadedFilePath.EndsWith(ResourceLookup.GetString(187), StringComparison.OrdinalIgnoreCase)
            && Path.GetFileName(DownloadedFilePath)
                   .StartsWith(ResourceLookup.GetString(200), StringComparison.OrdinalIgnoreCase))
        {
            using (var archive = new ZipArchiveFile(DownloadedFilePath))
            {
                foreach (var entry in archive.Entries)
                {
                    if (entry.Name.StartsWith(ResourceLookup.GetString(200), StringComparison.OrdinalIgnoreCase)
                        && entry.Name.EndsWith(ResourceLookup.GetString(186), StringComparison.OrdinalIgnoreCase))
                    {
                        var extractTargetFileName = FilePath.CombinePaths(Path.GetDirectoryName(DownloadedFilePath), entry.Name);
                        try
                        {
                            if (File.Exists(extractTargetFileName))
                            {
                                File.Delete(extractTargetFileName);
                            }

                            using (var source = entry.Open())
                            {
                                using (var target = File.Create(extractTargetFileName))
                                {
                                    source.CopyTo(target);
                                }

                                DownloadedFilePath = extractTargetFileName;
                                // The break stops after the first matching entry. A zip without
                                // such an entry keeps its own path and falls through to the
                                // package branch below.
                                break;
                            }
                        }
                        catch (Exception e)
                        {
                            AppLog.LogError(e, ResourceLookup.GetString(201));
                            throw;
                        }
                    }
                }
            }
        }

        if (DownloadedFilePath.EndsWith(ResourceLookup.GetString(186), StringComparison.OrdinalIgnoreCase))
        {
            try
            {
                Process.Start(DownloadedFilePath);
                // The main window is closed after the installer starts so the installer can
                // replace the application's files.
                FormStyler.Instance?.Close();
                return true;
            }
            catch (Exception e)
            {
                AppLog.LogError(e, ResourceLookup.GetString(202) + DownloadedFilePath + ")");
                throw;
            }
        }

        // After a package is extracted over the root, the first launch target found is started,
        // tried in a fixed order that ends with the current executable. The method returns true
        // even when none of them is found.
        if (DownloadedFilePath.EndsWith(ResourceLookup.GetString(187), StringComparison.OrdinalIgnoreCase)
            && ExtractUpdatePackage(DownloadedFilePath))
        {
            try
            {
                string target;
                target = FileLocator.FindFile(ResourceLookup.GetString(203), false);
                if (StringExtensions.HasValue(target))
                {
                    Process.Start(target);
                    return true;
                }

                target = FileLocator.FindFile(ResourceLookup.GetString(204), false);
                if (StringExtensions.HasValue(target))
                {
                    Process.Start(target);
                    return true;
                }

                target = FileLocator.FindFile(Application.ExecutablePath, false);
                if (StringExtensions.HasValue(target))
                {
                    Process.Start(target);
                    return true;
                }

                target = FileLocator.FindFile(ResourceLookup.GetString(205), true);
                if (StringExtensions.HasValue(target))
                {
                    Process.Start(target);
                    return true;
                }

                return true;
            }
            catch (Exception e)
            {
                AppLog.LogError(e, ResourceLookup.GetString(202) + Application.ExecutablePath + ")");
                throw;
            }
        }

        return false;
    }

    /// <summary>
    /// Extracts a zip over the application root, and only after the current files were moved into
    /// the backup folder. It returns true only when every entry was written. On any error the
    /// backup is moved back, overwriting extracted files with the same names, and the message is
    /// raised through MessageLogged.
    /// </summary>
    public bool ExtractUpdatePackage(string fileName)
    {
        if (fileName == null)
        {
            fileName = string.Empty;
        }

        var unZipped = false;
        if (!fileName.EndsWith(ResourceLookup.GetString(187), StringComparison.OrdinalIgnoreCase))
        {
            return unZipped;
        }

        if (!HasWriteAccess())
        {
            return false;
        }

        try
        {
            var rootDirectory = FilePath.ToText(FileLocator.RootDirectory);
            // The root path gets a trailing separator so the prefix test compares whole folder
            // names. For example, "C:\App\" rejects "C:\AppOld\x.dll", which a bare "C:\App" would
            // accept.
            var rootPrefix = Path.GetFullPath(rootDirectory);
            if (!rootPrefix.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                rootPrefix += Path.DirectorySeparatorChar;
            }

            // BackupApplicationFiles returns false when the backup folder already holds entries or
            // moving fails. In that case nothing is extracted, and false is returned without an
            // error.
            if (BackupApplicationFiles())
            {
                using (var archive = new ZipArchiveFile(fileName))
                {
                    foreach (var entry in archive.Entries)
                    {
                        using (var singlePackageStream = entry.Open())
                        {
                            // Zip entry names use "/" and are turned into Windows separators. An
                            // entry ending in a separator is a folder and only gets created.
                            var entryTargetFilePath = FilePath.CombinePaths(rootDirectory, entry.FullName.Replace("/", "\\"));
                            // Path.GetFullPath resolves ".." segments before the test. An entry
                            // such as "..\x.dll" resolves outside the root, throws, and so takes
                            // the restore path.
                            if (!Path.GetFullPath(entryTargetFilePath).StartsWith(rootPrefix, StringComparison.OrdinalIgnoreCase))
                            {
                                throw new InvalidDataException("Package entry '" + entry.FullName + "' lies outside the application directory.");
                            }

                            if (entryTargetFilePath.EndsWith("\\"))
                            {
                                Directory.CreateDirectory(entryTargetFilePath);
                                continue;
                            }

                            Directory.CreateDirectory(FilePath.GetParentPath(entryTargetFilePath, false));
                            using (var outFile = File.Create(entryTargetFilePath))
                            {
                                singlePackageStream.CopyTo(outFile);
                            }

                            // The entry's time stamp is copied to the file, so later time-based
                            // checks see the packaged time rather than the time of extraction.
                            File.SetLastWriteTimeUtc(entryTargetFilePath, entry.LastWriteTime.UtcDateTime);
                        }
                    }

                    unZipped = true;
                }
            }
        }
        catch (Exception e)
        {
            AppLog.LogError(e, ResourceLookup.GetString(206));
            OnMessageLogged(e.Message);
            RestoreBackup(false);
        }

        if (unZipped)
        {
            try
            {
                // After a good extraction the whole folder holding the zip is deleted. For
                // ProcessForcedZipPackageUpdatesAsync that is the per-version temp folder, and for
                // DownloadUpdate it is the version folder.
                var dirToDelete = StringExtensions.OrEmpty(Path.GetDirectoryName(fileName));
                ResetAttributes(new DirectoryInfo(dirToDelete));
                Directory.Delete(dirToDelete, true);
            }
            catch (Exception e)
            {
                AppLog.LogError(ResourceLookup.GetString(3) + e.Message + ResourceLookup.GetString(207) + fileName);
            }
        }

        return unZipped;
    }

    /// <summary>
    /// Moves, not copies, every file and folder of the root into the backup folder. The backup
    /// folder itself and two looked-up folders stay, among them the stale folder that
    /// CleanupTemporaryFiles trims. It runs only when the backup folder is missing or empty. It
    /// returns true only after all moves worked, and on an error it moves everything back.
    /// </summary>
    private bool BackupApplicationFiles()
    {
        try
        {
            var rootDirectory = FileLocator.RootDirectory;
            var backupDirectory = rootDirectory.Combine(ResourceLookup.GetString(196));
            // CleanupTemporaryFiles deletes any old backup folder here, so the emptiness test
            // below normally passes. The update downloads are kept because the package being
            // extracted is among them.
            CleanupTemporaryFiles(true);
            if (!Directory.Exists(FilePath.ToText(backupDirectory))
                || Directory.GetFileSystemEntries(FilePath.ToText(backupDirectory)).Length == 0)
            {
                Directory.CreateDirectory(FilePath.ToText(backupDirectory));
                var files = Directory.GetFiles(FilePath.ToText(rootDirectory));
                var subDirectories = Directory.GetDirectories(FilePath.ToText(rootDirectory));
                foreach (var file in files)
                {
                    var sourceFile = FilePath.FromText(file);
                    var targetFile = backupDirectory.Combine(FilePath.ToText(sourceFile.GetFileName()));
                    File.Move(FilePath.ToText(sourceFile), FilePath.ToText(targetFile));
                }

                foreach (var subDirectory in subDirectories.Where(directory => directory != FilePath.ToText(backupDirectory)))
                {
                    var sourceDirectory = FilePath.FromText(subDirectory);
                    if (!sourceDirectory.GetFileName().ToString().Equals(ResourceLookup.GetString(195)))
                    {
                        if (!sourceDirectory.GetFileName().ToString().Equals(ResourceLookup.GetString(197)))
                        {
                            var targetDirectory = backupDirectory.Combine(FilePath.ToText(sourceDirectory.GetFileName()));
                            Directory.Move(FilePath.ToText(sourceDirectory), FilePath.ToText(targetDirectory));
                        }
                    }
                }

                return true;
            }
        }
        catch (Exception e)
        {
            OnMessageLogged(e.Message);
            RestoreBackup(false);
        }

        return false;
    }

    /// <summary>
    /// Moves the backup back into the root. Every caller passes false, so root entries with the
    /// same names are deleted and replaced by the backed-up ones.
    /// </summary>
    private void RestoreBackup(bool keepExisting)
    {
        try
        {
            var rootDirectory = FileLocator.RootDirectory;
            var backupDirectory = FilePath.ToText(rootDirectory.Combine(ResourceLookup.GetString(196)));
            RestoreDirectory(rootDirectory, backupDirectory, keepExisting);
        }
        catch (Exception e)
        {
            OnMessageLogged(e.Message);
        }
    }

    /// <summary>
    /// Restores one folder level and then recurses. With keepExisting, existing files are left
    /// alone and existing subfolders are merged into recursively instead of being replaced. The
    /// first error ends the current level and is raised through MessageLogged, so later items at
    /// that level stay in the backup folder.
    /// </summary>
    private void RestoreDirectory(FilePath targetDirectory, string sourceDirectory, bool keepExisting)
    {
        try
        {
            var files = Directory.GetFiles(sourceDirectory);
            var subDirectories = Directory.GetDirectories(sourceDirectory);
            foreach (var file in files)
            {
                var sourceFile = FilePath.FromText(file);
                var targetFile = targetDirectory.Combine(FilePath.ToText(sourceFile.GetFileName()));
                if (File.Exists(FilePath.ToText(targetFile)))
                {
                    if (keepExisting)
                    {
                        continue;
                    }

                    File.Delete(FilePath.ToText(targetFile));
                }

                File.Move(FilePath.ToText(sourceFile), FilePath.ToText(targetFile));
            }

            foreach (var subDirectory in subDirectories)
            {
                var sourceSubDirectory = FilePath.FromText(subDirectory);
                var targetSubDirectory = targetDirectory.Combine(FilePath.ToText(sourceSubDirectory.GetFileName()));
                if (Directory.Exists(FilePath.ToText(targetSubDirectory)))
                {
                    if (keepExisting)
                    {
                        RestoreDirectory(targetSubDirectory, FilePath.ToText(sourceSubDirectory), true);
                        continue;
                    }

                    Directory.Delete(FilePath.ToText(targetSubDirectory), true);
                }

                Directory.Move(FilePath.ToText(sourceSubDirectory), FilePath.ToText(targetSubDirectory));
            }
        }
        catch (Exception e)
        {
            OnMessageLogged(e.Message);
        }
    }

    /// <summary>
    /// When nothing is queued and the keys did not come from the settings file, that file is queued
    /// so it receives them. Keys loaded from the settings file itself are not written back unless
    /// ParseKeyList queued files.
    /// </summary>
    public void SaveKeys()
    {
        if (PendingKeyFiles == null && LoadedKeyFile != SearchSettings.SettingsFilePath())
        {
            PendingKeyFiles = new[] { SearchSettings.SettingsFilePath() };
        }

        if (PendingKeyFiles != null)
        {
            WriteKeyFiles(PendingKeyFiles);
        }
    }

    /// <summary>
    /// Writes every active key as the 16 bytes of Guid.ToByteArray, one after another; three keys
    /// give 48 bytes. A file is written only when it exists or its name ends with the key-file
    /// extension. An existing file without that extension receives the bytes under its name plus a
    /// looked-up suffix.
    /// </summary>
    private void WriteKeyFiles(IEnumerable<string> keyFiles)
    {
        var keys = KnownKeys;
        if (keys == null || keys.Count <= 0)
        {
            return;
        }

        var buffer = new MemoryStream();
        foreach (var keyBytes in KnownKeys.Where(arg0 => arg0.Value).Select(arg0 => arg0.Key.ToByteArray()))
        {
            buffer.Write(keyBytes, 0, keyBytes.Length);
        }

        // Declared outside the loop, so a new file gets the time read from the last existing file
        // before it, or default(DateTime) when there was none.
        var lastWriteTime = default(DateTime);
        foreach (var keyFile in keyFiles)
        {
            if (File.Exists(keyFile) || keyFile.EndsWith(KeyFileExtension))
            {
                try
                {
                    var target = keyFile;
                    if (!keyFile.EndsWith(KeyFileExtension))
                    {
                        target = keyFile + KeyFileEntrySuffix;
                    }

                    var isNewFile = true;
                    if (File.Exists(keyFile))
                    {
                        lastWriteTime = File.GetLastWriteTimeUtc(keyFile);
                        isNewFile = false;
                    }

                    using (var stream = FileOpener.Open(target, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read))
                    {
                        // Truncates before writing, so an earlier, longer key list leaves no bytes
                        // behind.
                        if (stream.Length > 0L)
                        {
                            stream.SetLength(0L);
                        }

                        buffer.WriteTo(stream);
                    }

                    // The time goes on keyFile itself, which is not the file written when the
                    // suffix was added. Modification times of existing files are restored after
                    // the write.
                    File.SetLastWriteTimeUtc(keyFile, lastWriteTime);
                    if (isNewFile)
                    {
                        File.SetCreationTimeUtc(keyFile, lastWriteTime);
                    }
                }
                catch (Exception e)
                {
                    AppLog.LogError(ResourceLookup.GetString(3) + e.Message + ResourceLookup.GetString(208));
                }
            }
        }
    }

    /// <summary>
    /// Reads keys from each existing candidate file and merges them into KnownKeys. Files without
    /// the key-file extension are read as archives. They are skipped when they have exactly one
    /// entry, and otherwise read through their first entry ending in the looked-up suffix. With
    /// stopAtFirstFile the method stops after the first file read without error once KnownKeys
    /// exists, even when KnownKeys was filled by an earlier call.
    /// </summary>
    public void LoadKeysFromFiles(bool stopAtFirstFile)
    {
        var buffer = new byte[16];
        foreach (var keyFile in GetKeyFileCandidates())
        {
            if (File.Exists(keyFile))
            {
                try
                {
                    var entryName = string.Empty;
                    if (!keyFile.EndsWith(KeyFileExtension))
                    {
                        var entryNames = ArchiveReader.GetEntryNames(keyFile);
                        if (entryNames.Count == 1)
                        {
                            continue;
                        }

                        entryName = StringExtensions.OrEmpty(entryNames.FirstOrDefault(arg0 => arg0.EndsWith(KeyFileEntrySuffix)));
                        if (StringExtensions.IsNullOrEmpty(entryName))
                        {
                            continue;
                        }
                    }

                    using (var stream = FileOpener.Open(keyFile + entryName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // Reads whole 16-byte blocks until a short read. A 40-byte file therefore
                        // gives two keys, and its last 8 bytes are ignored.
                        while (StreamExtensions.ReadFully(stream, buffer, buffer.Length) == buffer.Length)
                        {
                            var key = new Guid(buffer);
                            if (KnownKeys == null)
                            {
                                KnownKeys = new Dictionary<Guid, bool>();
                            }

                            KnownKeys[key] = true;
                        }
                    }

                    if (stopAtFirstFile && KnownKeys != null)
                    {
                        LoadedKeyFile = keyFile;
                        return;
                    }
                }
                catch (Exception e)
                {
                    AppLog.LogError(ResourceLookup.GetString(3) + e.Message + ResourceLookup.GetString(209));
                }
            }
        }
    }

    /// <summary>
    /// Returns a copied list of the active keys, so changes to KnownKeys later do not affect what
    /// the caller holds.
    /// </summary>
    public IEnumerable<Guid> GetActiveKeys()
    {
        var keys = KnownKeys;
        if (keys != null && keys.Count > 0)
        {
            return KnownKeys.Where(arg0 => arg0.Value).Select(arg0 => arg0.Key).ToList();
        }

        return Enumerable.Empty<Guid>();
    }

    /// <summary>
    /// Lists the places keys may live, in the order they are read: the settings file, the language
    /// folder, two looked-up patterns in the root, a file in common application data, and a file in
    /// the temp folder. An error stops adding further places but keeps those already listed.
    /// </summary>
    private IEnumerable<string> GetKeyFileCandidates()
    {
        var candidates = new List<string>();
        try
        {
            candidates.Add(SearchSettings.SettingsFilePath());
            var rootDirectory = FilePath.ToText(FileLocator.RootDirectory);
            candidates.AddRange(FileSearch.GetFilesInDirectory(Path.Combine(rootDirectory, Localizer.LanguageFolder)));
            candidates.AddRange(FileSearch.GetFilesMatching(rootDirectory, ResourceLookup.GetString(210)));
            candidates.AddRange(FileSearch.GetFilesMatching(rootDirectory, ResourceLookup.GetString(211)));
            candidates.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                        ResourceLookup.GetString(212)));
            candidates.Add(FilePath.ToText(FilePath.GetTempDirectory().Combine(KeyFileExtension)));
        }
        catch (Exception e)
        {
            AppLog.LogError(ResourceLookup.GetString(3) + e.Message + ResourceLookup.GetString(213));
        }

        return candidates;
    }

    /// <summary>
    /// Accepts the reply only when it starts with the looked-up header. KnownKeys is replaced as a
    /// whole, so keys missing from the reply are dropped.
    /// </summary>
    private void ParseKeyList(string data)
    {
        try
        {
            if (!data.StartsWith(KeyListHeader))
            {
                return;
            }

            var lines = StringExtensions.SplitByStrings(data, ResourceLookup.GetString(181), "\n", StringSplitOptions.RemoveEmptyEntries);
            var newKeys = new Dictionary<Guid, bool>();

            // Lines shorter than 32 characters are skipped before parsing, since a GUID needs at
            // least 32 hex digits. Longer lines that are not GUIDs are logged one by one.
            foreach (var line in lines.Select(arg0 => arg0.Trim()).Where(arg0 => arg0.Length >= 32))
            {
                try
                {
                    var newItem = new Guid(line);
                    newKeys[newItem] = true;
                }
                catch (Exception ex)
                {
                    AppLog.LogError(ResourceLookup.GetString(3) + ex.Message + ResourceLookup.GetString(214));
                }
            }

            var itemChanged = false;
            if (KnownKeys != null)
            {
                // Marks a change only when a key list was already known. For example, old {A, B}
                // and new {A, C} have the same count, but C is new, so the files are queued. The
                // first fetch, with KnownKeys still null, never queues them.
                itemChanged = KnownKeys.Count != newKeys.Count ||
                              newKeys.Keys.Any(arg0 => !KnownKeys.ContainsKey(arg0));
            }

            KnownKeys = newKeys;

            if (itemChanged)
            {
                PendingKeyFiles = GetKeyFileCandidates();
            }
        }
        catch (Exception ex)
        {
            AppLog.LogError(ResourceLookup.GetString(3) + ex.Message + ResourceLookup.GetString(214));
        }
    }

    /// <summary>
    /// Sends the message and both culture names, and blocks until the server answers. A failed HTTP
    /// status gives an empty string. Network errors come out of Task.Result wrapped in an
    /// AggregateException.
    /// </summary>
    public static string SendErrorReport(string message)
    {
        var formData = new Dictionary<string, string>
        {
            { ResourceLookup.GetString(215), message },
            { ResourceLookup.GetString(216), CultureInfo.CurrentCulture.ToString() },
            { ResourceLookup.GetString(217), CultureInfo.CurrentUICulture.ToString() }
        };
        return SendRequest(CombineUrl(DefaultServerUrl, ErrorReportPath), formData);
    }

    /// <summary>
    /// An exception is logged and the previous value of licenseValid is returned.
    /// </summary>
    public static bool CheckLicense()
    {
        try
        {
            if (!(licenseValid = LicenseValidator.Validate()))
            {
                AppLog.Log.Fatal(ResourceLookup.GetString(218));
            }
        }
        catch (Exception e)
        {
            AppLog.LogError(ResourceLookup.GetString(219) + e.Message);
        }

        return licenseValid;
    }

    private void OnMessageLogged(string message)
    {
        MessageLogged?.Invoke(message);
    }

    /// <summary>
    /// Uses a GET request when no form data is given and a form POST otherwise, with a new
    /// HttpClient for each call. Replies without success or without a body return
    /// UpdateResult.Empty, and callers test its Data before use.
    /// </summary>
    public static async Task<UpdateResult> SendHttpRequestAsync(string url, IDictionary<string, string> formData = null)
    {
        using (var client = new HttpClient())
        {
            if (formData == null)
            {
                using (var response = await client.GetAsync(url))
                {
                    return await ReadResponseAsync(response);
                }
            }

            using (var content = new FormUrlEncodedContent(formData))
            {
                using (var response = await client.PostAsync(url, content))
                {
                    return await ReadResponseAsync(response);
                }
            }
        }
    }

    private static async Task<UpdateResult> ReadResponseAsync(HttpResponseMessage response)
    {
        if (!response.IsSuccessStatusCode)
        {
            return UpdateResult.Empty;
        }

        var byteArray = await response.Content.ReadAsByteArrayAsync();
        if (byteArray.Length == 0)
        {
            return UpdateResult.Empty;
        }

        // The file name comes from a looked-up response header. If that is absent, it comes from a
        // content header, split at ';' with a looked-up prefix removed from the matching part. For
        // example, "a; Xsetup.zip", where X is that prefix, gives "setup.zip".
        var fileName = response.Headers
                               .Where(header => header.Key == ResourceLookup.GetString(140))
                               .Select(header => header.Value.FirstOrDefault())
                               .FirstOrDefault();

        if (StringExtensions.HasNoLength(fileName))
        {
            fileName = EnumerableExtensions.FirstOrEmptyString(response.Content.Headers
                                                                       .Where(header => header.Key == ResourceLookup.GetString(2083))
                                                                       .Select(header => header.Value.FirstOrDefault()))
                                           .Split(';')
                                           .Select(part => part.Trim())
                                           .Where(part => part.StartsWith(ResourceLookup.GetString(2084)))
                                           .Select(part => part.Replace(ResourceLookup.GetString(2084), string.Empty))
                                           .FirstOrDefault();
        }

        return new UpdateResult(byteArray, StringExtensions.ToStringSafe(fileName));
    }

    public static string SendRequest(string url, IDictionary<string, string> formData)
    {
        // Task.Run moves the call to the thread pool, so blocking on Result does not wait on the
        // calling thread's synchronization context.
        return Task.Run(() => PostFormAsync(url, formData)).Result;
    }

    /// <summary>
    /// Returns an empty string for a failed HTTP status. Callers check for content, so a failed
    /// status is handled like an empty reply. Network errors are thrown to the caller.
    /// </summary>
    public static async Task<string> PostFormAsync(string url, IDictionary<string, string> formData)
    {
        using (var formContent = new FormUrlEncodedContent(formData))
        {
            using (var client = new HttpClient())
            {
                var response = await client.PostAsync(url, formContent);
                if (!response.IsSuccessStatusCode)
                {
                    return string.Empty;
                }

                return await response.Content.ReadAsStringAsync() ?? string.Empty;
            }
        }
    }

    public static string CombineUrl(string baseUrl, string relativeUrl)
    {
        return new Uri(new Uri(baseUrl), relativeUrl).ToString();
    }

    /// <summary>
    /// Returns null when the assembly has no GuidAttribute. The callers pass the result through
    /// ToStringSafe before sending it.
    /// </summary>
    private string GetAssemblyGuid()
    {
        var attribute =
            GetType().Assembly.GetCustomAttributes(typeof(GuidAttribute), true).FirstOrDefault() as
                GuidAttribute;
        if (attribute == null)
        {
            return null;
        }

        return StringExtensions.ToStringOrEmpty(attribute.Value);
    }

    /// <summary>
    /// Returns an empty string for a missing or unreadable file. ShouldSkipDownload takes that as a
    /// reason to download. The whole file is read into memory before it is hashed.
    /// </summary>
    private static string ComputeFileSha1(string filePath)
    {
        try
        {
            if (File.Exists(filePath))
            {
                return ComputeSha1(File.ReadAllBytes(filePath));
            }
        }
        catch (Exception)
        {
        }

        return string.Empty;
    }

    /// <summary>
    /// BitConverter gives pairs joined by dashes; removing them leaves 40 upper-case hex
    /// characters. Every comparison against server hashes ignores case.
    /// </summary>
    private static string ComputeSha1(byte[] data)
    {
        using (var sha1 = SHA1.Create())
        {
            return BitConverter.ToString(sha1.ComputeHash(data)).Replace("-", string.Empty);
        }
    }

    /// <summary>
    /// Searches the plugin list for entries whose text contains a marker, the ASCII of a Base64
    /// looked-up string. It reads 16 hex digits after the marker, or calls a dynamically bound
    /// member on the plugin, and compares the result with fixed values. The outcome goes into
    /// UseDarkTheme. stage and callStage record how far the check got, and when it did not pass,
    /// they are written into two settings as diagnostic text.
    /// </summary>
    public static void VerifyLicenseKey()
    {
        var stage = 1;
        var callStage = 0;
        Exception failure = null;
        string pluginText = null;
        try
        {
            foreach (object plugin in SearchSettings.Instance.pluginList)
            {
                if (plugin != null)
                {
                    pluginText = StringExtensions.ToStringOrEmpty(plugin);
                    var marker = Encoding.ASCII.GetString(Convert.FromBase64String(ResourceLookup.GetString(220)));
                    var position = pluginText.IndexOf(marker, StringComparison.Ordinal);
                    // The marker must appear after the first character. Then the text must hold 16
                    // more characters after it. For example, a marker found at 10 with length 4
                    // needs a text of at least 30 characters.
                    if (position > 0)
                    {
                        stage = 2;
                        if (pluginText.Length >= position + marker.Length + 16)
                        {
                            stage = 3;
                            if (ulong.TryParse(pluginText.Substring(position + marker.Length, 16),
                                               NumberStyles.HexNumber,
                                               CultureInfo.InvariantCulture,
                                               out var value))
                            {
                                stage = 4;
                                // The parsed value is XOR-ed with a fixed mask and compared with a
                                // fixed constant. A match sets UseDarkTheme and resets stage to 0,
                                // which skips the dynamic call below.
                                SearchSettings.Instance.UseDarkTheme = (value ^ 18446744073709551614ul) == 10393885954458269165ul;
                                if (SearchSettings.Instance.UseDarkTheme)
                                {
                                    stage = 0;
                                }
                            }
                        }

                        // The dynamic call runs only when the text check did not reach success, so
                        // stage is still 2, 3 or 4.
                        if (stage > 0)
                        {
                            try
                            {
                                callStage = 1;
                                // Builds a call site like the one a C# dynamic call produces. It
                                // invokes the member named by a looked-up string on the plugin.
                                // The single CSharpArgumentInfo describes the receiver, so no
                                // arguments are passed.
                                var callSite = CallSite<Func<CallSite, object, object>>.Create(
                                    Microsoft.CSharp.RuntimeBinder.Binder.InvokeMember(
                                        CSharpBinderFlags.None,
                                        ResourceLookup.GetString(221),
                                        null,
                                        typeof(FormStyler),
                                        new[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
                                callStage = 2;
                                // Only a byte[] result is checked. BitConverter.ToUInt64 reads its
                                // first 8 bytes and throws for shorter arrays, which the catch
                                // stores as the failure.
                                if (callSite.Target(callSite, plugin) is byte[] keyBytes)
                                {
                                    callStage = 3;
                                    SearchSettings.Instance.UseDarkTheme =
                                        (BitConverter.ToUInt64(keyBytes, 0) ^ 18446744073709551614ul) == 17020625640224734865ul;
                                }
                            }
                            catch (Exception e)
                            {
                                failure = e;
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            failure = e;
        }

        // When the check fails, the stage, call stage, exception and plugin text are stored in two
        // settings. SendPendingReport later sends the second of them.
        if (!SearchSettings.Instance.UseDarkTheme)
        {
            SearchSettings.Instance.LastSourceFilter = string.Format(ResourceLookup.GetString(222), stage, callStage, failure);
            SearchSettings.Instance.LastTargetFilter = string.Format(ResourceLookup.GetString(223), stage, pluginText);
        }

        // When success came only through the dynamic call, a different diagnostic text replaces
        // the second setting.
        if (SearchSettings.Instance.UseDarkTheme && stage != 0 && callStage == 3)
        {
            SearchSettings.Instance.LastTargetFilter = string.Format(ResourceLookup.GetString(224), stage, pluginText);
        }
    }

    /// <summary>
    /// Sends the stored diagnostic text once and sets CompareContents afterwards so it is not sent
    /// again. A failed send leaves CompareContents unset, so the next call tries again.
    /// </summary>
    public static void SendPendingReport()
    {
        if (StringExtensions.HasValue(SearchSettings.Instance.LastTargetFilter) && !SearchSettings.Instance.CompareContents)
        {
            try
            {
                SendErrorReport(SearchSettings.Instance.LastTargetFilter);
                SearchSettings.Instance.CompareContents = true;
            }
            catch (Exception)
            {
            }
        }
    }

    public static void OpenDocumentation()
    {
        var url = AppFolderPath;
        // In the alternate language a looked-up suffix is added to the base URL before the
        // documentation path is appended.
        if (Localizer.UsesAlternateLanguage())
        {
            url += ResourceLookup.GetString(225);
        }

        try
        {
            // UseShellExecute hands the URL to the system's default handler, such as the browser.
            Process.Start(new ProcessStartInfo(url + ResourceLookup.GetString(226)) { UseShellExecute = true });
        }
        catch (Exception e)
        {
            AppLog.LogError(e, ResourceLookup.GetString(227));
        }
    }

    public static void OpenAppFolder()
    {
        try
        {
            var url = AppFolderPath;
            if (Localizer.UsesAlternateLanguage())
            {
                url += ResourceLookup.GetString(225);
            }

            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
        catch (Exception e)
        {
            AppLog.LogError(e, ResourceLookup.GetString(228));
        }
    }

    public static void OpenDownloadPage()
    {
        try
        {
            // Picks the download page by operating-system bitness. Unlike the other open methods,
            // it rethrows after logging.
            Process.Start(new ProcessStartInfo(Environment.Is64BitOperatingSystem
                                                   ? ResourceLookup.GetString(230)
                                                   : ResourceLookup.GetString(229))
            {
                UseShellExecute = true
            });
        }
        catch (Exception e)
        {
            AppLog.LogError(e, ResourceLookup.GetString(231));
            throw;
        }
    }

    public static void OpenSupportRequest()
    {
        // The subject includes the informational version. The mail URL is filled with the support
        // address, the subject and a body chosen by language.
        var subject = string.Format(CultureInfo.InvariantCulture, ResourceLookup.GetString(232), Program.InformationalVersion);
        var body = ResourceLookup.GetString(233);
        if (Localizer.UsesAlternateLanguage())
        {
            body = ResourceLookup.GetString(234);
        }

        var mailUrl = string.Format(CultureInfo.InvariantCulture,
                                    ResourceLookup.GetString(235),
                                    ResourceLookup.GetString(236),
                                    subject,
                                    body);
        try
        {
            Process.Start(new ProcessStartInfo(mailUrl) { UseShellExecute = true });
        }
        catch (Exception e)
        {
            AppLog.LogError(e, ResourceLookup.GetString(237));
        }

        // The support address is copied to the clipboard even when the mail program could not be
        // started. Clipboard access needs an STA thread, and failures are logged.
        try
        {
            Clipboard.SetText(ResourceLookup.GetString(236));
        }
        catch (Exception e)
        {
            AppLog.LogError(e, ResourceLookup.GetString(238));
        }
    }

    /// <summary>
    /// Runs at most until HasChanged is set. It does nothing on OS versions below 6.2 or when a
    /// looked-up library cannot be loaded. It starts a looked-up program hidden and sets
    /// IsFeatureActive by whether the program's output contains a looked-up string.
    /// </summary>
    public void DetectFeatureStatus()
    {
        if (SearchSettings.Instance.HasChanged)
        {
            return;
        }

        if (Environment.OSVersion.Version < new Version(6, 2))
        {
            return;
        }

        try
        {
            if (ArchiveReader.NativeMethods.LoadLibrary(ResourceLookup.GetString(239)) == IntPtr.Zero)
            {
                return;
            }
        }
        catch (Exception)
        {
            return;
        }

        try
        {
            using var process = Process.Start(new ProcessStartInfo(ResourceLookup.GetString(240), ResourceLookup.GetString(241))
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden
            });
            if (process == null)
            {
                return;
            }

            // Standard output is read to the end before WaitForExit, so the child cannot block on
            // a full output pipe while this thread waits for it to exit.
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            // This exit code marks the settings as changed without touching IsFeatureActive, so
            // later calls return early.
            if (process.ExitCode == -1073741515)
            {
                SearchSettings.Instance.HasChanged = true;
                return;
            }

            // HasChanged is set only when the feature is found active. An inactive result is
            // checked again on the next call.
            IsFeatureActive = output.Contains(ResourceLookup.GetString(242));
            if (IsFeatureActive)
            {
                SearchSettings.Instance.HasChanged = true;
            }
        }
        catch (Exception e)
        {
            AppLog.LogError(e, ResourceLookup.GetString(243));
        }
    }
}
