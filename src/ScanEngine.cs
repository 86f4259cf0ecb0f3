using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using DuplicateSearcher.Enums;
using Mono.Unix;
using Mono.Unix.Native;
using WmiDriveInfo;

/// <summary>
/// The scan engine: walks the folders of the current profile, groups the files found by content
/// length, recognises hard links (and symbolic links) by the identity of the data they point to,
/// hashes one file per identity and, with <see cref="ScanProfile.CompareContents"/>, compares the
/// files byte by byte. Media files are compared over their content span without their tags.
/// </summary>
internal sealed class ScanEngine
{
    private const int BufferLength = 1 << 16;

    private readonly ScanSettings settings;
    private readonly HashSet<IFileEntry> files = new HashSet<IFileEntry>();
    private DriveThrottler throttler = new DriveThrottler();

    /// <summary>The engine created last; file operations tell it about the files they delete.</summary>
    public static ScanEngine Latest { get; private set; }

    public ScanEngine(ScanSettings settings, StatusReporter progress)
    {
        this.settings = settings;
        Progress = progress;
        Profile = settings.Profile;
        Latest = this;
    }

    /// <summary>Progress and cancel (<c>Progress.Completed = true</c>) of the scan.</summary>
    public StatusReporter Progress { get; }

    /// <summary>The profile the scan runs with.</summary>
    public ScanProfile Profile { get; }

    /// <summary>The totals of the last <see cref="Run"/>.</summary>
    public ScanStatistics Statistics { get; private set; }

    /// <summary>Bytes of each file that are hashed and compared at most (0: all).</summary>
    public long ReadLimit { get; set; }

    /// <summary>The files the scan found, less those deleted since.</summary>
    public List<IFileEntry> Files
    {
        get
        {
            lock (files)
                return files.ToList();
        }
    }

    /// <summary>A file is being deleted: it leaves the engine's file list.</summary>
    public void ForgetFile(IFileEntry file)
    {
        lock (files)
            files.Remove(file);
    }

    /// <summary>Deleting the file failed: it is put back into the file list.</summary>
    public void RestoreFile(IFileEntry file)
    {
        lock (files)
            files.Add(file);
    }

    /// <summary>
    /// Runs the whole scan and returns the groups of two or more files with the same content. A
    /// cancelled scan returns the groups confirmed until then.
    /// </summary>
    public FileIndex Run()
    {
        var found = FindFiles();
        lock (files)
            files.UnionWith(found.Select(item => item.File));
        RegisterDrives();

        // Tags are not content: a media file is compared over the span its tag reader reports.
        ForEachParallel(found.Where(item => IsMedia(item.File)).ToList(), "Reading media tags", item =>
        {
            var metadata = (FileMetadata)item.File.EnsureMetadata();
            using (throttler.Lock(throttler.GetSemaphoreForFile(item.File.Folder)))
                item.Length = metadata.GetLength();
            item.Start = metadata.StartOffset;
        });

        // Only lengths shared by two identities need a hash; one per identity is enough.
        var lengthGroups = found.GroupBy(item => item.Length).Where(group => group.Count() > 1).ToList();
        var toHash = lengthGroups.Select(group => group.GroupBy(item => item.Identity).ToList())
                                 .Where(identities => identities.Count > 1)
                                 .SelectMany(identities => identities.Select(identity => identity.First()))
                                 .ToList();
        ForEachParallel(toHash, "Hashing", item => item.Digest = ComputeHash(item));

        var result = new FileIndex(lengthGroups.Count);
        var keys = new HashSet<int>();
        foreach (var lengthGroup in lengthGroups.OrderByDescending(group => group.Key))
        {
            // Files whose hash is missing (one identity in their length, or not readable) group by
            // identity alone: hard links of one file are still a group.
            var digests = lengthGroup.GroupBy(item => item.Identity).ToDictionary(identity => identity.Key, identity => identity.First().Digest);
            var sameHash = lengthGroup.GroupBy(item => digests[item.Identity] == null ? (object)item.Identity : Convert.ToBase64String(digests[item.Identity]));
            foreach (var hashGroup in sameHash.SelectMany(group => Profile.CompareContents ? SplitByContent(group.ToList()) : new List<List<Item>> { group.ToList() }))
            {
                if (hashGroup.Count < 2)
                    continue;
                byte[] digest = digests[hashGroup[0].Identity];
                int key = (digest != null ? BitConverter.ToInt32(digest, 0) : hashGroup[0].Identity.GetHashCode()) & int.MaxValue;
                while (key == 0 || !keys.Add(key))
                    key = (key + 1) & int.MaxValue;
                foreach (var item in hashGroup)
                {
                    item.File.ShaHash = key;
                    item.File.QuickHash = key;
                }
                // Files in protected folders come first, so they are the copies that stay.
                result.Add(new Candidate(hashGroup.OrderByDescending(item => item.File.IsProtected).ThenBy(item => item.File.ToString(), StringComparer.Ordinal).Select(item => item.File), null));
            }
        }

        Statistics = GetStatistics(found, result);
        Progress.SetMessage(string.Format("{0} duplicate groups in {1} files", result.Count, found.Count));
        Progress.SetPercent(100);
        return result;
    }

    /// <summary>One file found, with the identity of its data and the span that is compared.</summary>
    private sealed class Item
    {
        public IFileEntry File;
        public bool IsLink;
        /// <summary>Device and inode of the data (the file's Key; for a symbolic link, its target's).</summary>
        public FileId Identity;
        public long Start;
        public long Length;
        public byte[] Digest;
    }

    private List<Item> FindFiles()
    {
        var profile = Profile;
        settings.Profiles.EnsureBuiltInRules();
        Regex[] Rules(RuleKind kind) => ToRegexes(settings.Profiles.AllProfiles.Where(p => p.RuleKind == kind).SelectMany(p => p.PathPatterns), !profile.CaseSensitive);
        var ignoredNames = Rules(RuleKind.IgnoredNames);
        var ignoredFolders = Rules(RuleKind.IgnoredFolders);
        var protectedFolders = Rules(RuleKind.ProtectedFolders);
        var pathPatterns = ToRegexes(profile.PathPatterns, !profile.CaseSensitive);
        var namePatterns = ToRegexes(profile.NamePatterns, profile.IgnoreCase);
        var includeTypes = new HashSet<string>(profile.IncludeTypes.Where(StringExtensions.HasValue).Select(type => SearchSettings.ToDotExtension(type.TrimStart('*'))));
        var excludeTypes = new HashSet<string>(profile.ExcludeTypes.Where(StringExtensions.HasValue).Select(type => SearchSettings.ToDotExtension(type.TrimStart('*'))));
        var excludePaths = profile.ExcludePaths.Where(StringExtensions.HasValue).Select(FullPath).ToList();
        bool IsExcludedPath(string path) => excludePaths.Any(ex => path == ex || path.StartsWith(ex + "/", StringComparison.Ordinal));
        bool Accepts(string name, string path, long size)
        {
            string type = Path.GetExtension(name).ToLowerInvariant();
            return !(profile.SkipEmptyFiles && size == 0) && size >= profile.MinimumSize && (profile.MaximumSize <= 0 || size <= profile.MaximumSize)
                   && (includeTypes.Count == 0 || includeTypes.Contains(type)) && !excludeTypes.Contains(type)
                   && (namePatterns.Length == 0 || namePatterns.Any(r => r.IsMatch(name)))
                   && (pathPatterns.Length == 0 || pathPatterns.Any(r => r.IsMatch(path)))
                   && !ignoredNames.Any(r => r.IsMatch(path)) && !IsExcludedPath(path);
        }

        var found = new List<Item>();
        var visited = new HashSet<(ulong, ulong)>();
        var pending = new Stack<(string, bool)>();
        foreach (string top in profile.IncludePaths.Where(StringExtensions.HasValue).Select(FullPath).Where(top => !IsExcludedPath(top)).Reverse())
            pending.Push((top, protectedFolders.Any(r => r.IsMatch(top))));
        // Each folder is read once (by device and inode), so nested include paths and link loops add nothing.
        while (pending.Count > 0 && !Progress.Completed)
        {
            var (folder, isProtected) = pending.Pop();
            if (Syscall.stat(folder, out var folderStat) != 0 || !visited.Add((folderStat.st_dev, folderStat.st_ino)))
                continue;
            Progress.SetMessageArgs("{0} files found, {1}", found.Count, folder);
            UnixFileSystemInfo[] entries;
            try
            {
                entries = new UnixDirectoryInfo(folder).GetFileSystemEntries();
            }
            catch (Exception ex)
            {
                AppLog.LogError(ex, folder);
                continue;
            }
            DirectoryNode node = DirectoryTree.Instance.GetOrAddDirectory(folder);
            foreach (var entry in entries)
            {
                string name = entry.Name, path = entry.FullName;
                bool isLink = entry.IsSymbolicLink;
                if (profile.SkipHiddenFiles && name.StartsWith(".", StringComparison.Ordinal) || isLink && !profile.FollowLinks)
                    continue;
                // A symbolic link is taken as what it points to; a broken one is left out.
                if (Syscall.stat(path, out var target) != 0)
                    continue;
                var kind = target.st_mode & FilePermissions.S_IFMT;
                if (kind == FilePermissions.S_IFDIR)
                {
                    if (profile.ScanSubfolders && !IsExcludedPath(path) && !ignoredFolders.Any(r => r.IsMatch(path)))
                        pending.Push((path, isProtected || protectedFolders.Any(r => r.IsMatch(path))));
                }
                else if (kind == FilePermissions.S_IFREG && Accepts(name, path, target.st_size))
                {
                    var file = new FileEntry(new DirectoryItem(name, node, target.st_size, isLink)) { IsProtected = isProtected };
                    found.Add(new Item { File = file, IsLink = isLink, Identity = new FileId(target.st_ino, target.st_dev.ToString()), Length = target.st_size });
                }
            }
        }
        return found;
    }

    /// <summary>Wildcard patterns (<see cref="WildcardConverter"/>) matched against the whole text.</summary>
    private static Regex[] ToRegexes(IEnumerable<string> patterns, bool ignoreCase)
    {
        var options = RegexOptions.CultureInvariant | (ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
        return patterns.Where(StringExtensions.HasValue).Select(p => new Regex("^" + WildcardConverter.ToRegexPattern(p) + "$", options)).ToArray();
    }

    private static string FullPath(string path) => FilePath.TrimTrailingSeparator(Path.GetFullPath(path));

    /// <summary>A media file: one whose extension TagLib reads.</summary>
    private static bool IsMedia(IFileEntry file)
    {
        string type = file.Extension.TrimStart('.').ToLowerInvariant();
        return type.Length > 0 && TagLib.FileTypes.AvailableTypes.ContainsKey("taglib/" + type);
    }

    /// <summary>
    /// Registers this machine's mount points, longest first so a nested mount point wins: solid-state
    /// drives take as many readers as the profile's threads, other drives one at a time.
    /// </summary>
    private void RegisterDrives()
    {
        throttler = new DriveThrottler();
        var drives = new DriveClassifier(WmiDriveInfoLoader.LoadHddInfoAsync().Result).GetDrives();
        foreach (var drive in drives.OrderByDescending(drive => drive.Name.Length))
            throttler.RegisterMountPoints(new[] { drive.Name }, drive.IsSolidState ? Profile.ActiveThreads : 1, drive.IsSolidState);
    }

    /// <summary>Runs <paramref name="action"/> on the items with the profile's threads, with progress and cancel.</summary>
    private void ForEachParallel(IList<Item> items, string message, Action<Item> action)
    {
        Progress.SetMessage(message);
        int done = 0;
        Parallel.ForEach(items, new ParallelOptions { MaxDegreeOfParallelism = Profile.ActiveThreads }, (item, loop) =>
        {
            if (Progress.Completed)
            {
                loop.Stop();
                return;
            }
            Progress.AddThreadMessage("{0}", item.File);
            try
            {
                action(item);
            }
            catch (Exception ex)
            {
                AppLog.LogError(ex, item.File.ToString());
            }
            Progress.SetPercent(Interlocked.Increment(ref done) * 100.0 / items.Count);
        });
        Progress.ClearThreads();
    }

    private static Stream OpenRead(string path) => new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete, BufferLength);

    private long ReadLength(Item item) => ReadLimit > 0 ? Math.Min(item.Length, ReadLimit) : item.Length;

    /// <summary>The hash of the compared span with the profile's algorithm.</summary>
    private byte[] ComputeHash(Item item)
    {
        var buffer = new byte[BufferLength];
        using (throttler.Lock(throttler.GetSemaphoreForFile(item.File.Folder)))
        using (var stream = OpenRead(item.File.ToString()))
        {
            stream.Position = item.Start;
            if (Profile.HashAlgorithm == HashAlg.XxHash128)
            {
                var xxHash = new System.IO.Hashing.XxHash128();
                for (long left = ReadLength(item), n; left > 0 && (n = stream.Read(buffer, 0, (int)Math.Min(left, buffer.Length))) > 0; left -= n)
                    xxHash.Append(new ReadOnlySpan<byte>(buffer, 0, (int)n));
                return xxHash.GetCurrentHash();
            }
            using (HashAlgorithm hash = Profile.HashAlgorithm == HashAlg.SHA256 ? SHA256.Create() : SHA1.Create())
            {
                for (long left = ReadLength(item), n; left > 0 && (n = stream.Read(buffer, 0, (int)Math.Min(left, buffer.Length))) > 0; left -= n)
                    hash.TransformBlock(buffer, 0, (int)n, null, 0);
                hash.TransformFinalBlock(buffer, 0, 0);
                return hash.Hash;
            }
        }
    }

    /// <summary>Splits files of one hash into groups of equal bytes (one comparison per identity).</summary>
    private List<List<Item>> SplitByContent(List<Item> group)
    {
        var classes = new List<List<Item>>();
        foreach (var identity in group.GroupBy(item => item.Identity))
        {
            var same = Progress.Completed ? null : classes.FirstOrDefault(c => SameContent(c[0], identity.First()));
            if (same != null)
                same.AddRange(identity);
            else
                classes.Add(identity.ToList());
        }
        return classes;
    }

    /// <summary>Compares the spans of two files byte by byte, both drives locked.</summary>
    private bool SameContent(Item a, Item b)
    {
        try
        {
            using (var fileA = new CachedFile(a.File) { DriveSemaphore = throttler.GetSemaphoreForFile(a.File.Folder) })
            using (var fileB = new CachedFile(b.File) { DriveSemaphore = throttler.GetSemaphoreForFile(b.File.Folder) })
            using (throttler.LockPair(fileA.DriveSemaphore, fileB.DriveSemaphore))
            {
                fileA.ContentStream = OpenRead(fileA.Path);
                fileB.ContentStream = OpenRead(fileB.Path);
                fileA.ContentStream.Position = a.Start;
                fileB.ContentStream.Position = b.Start;
                byte[] bufferA = new byte[BufferLength], bufferB = new byte[BufferLength];
                for (long left = ReadLength(a); left > 0;)
                {
                    int count = (int)Math.Min(left, BufferLength);
                    int readA = fileA.ContentStream.ReadFully(bufferA, count);
                    if (readA != fileB.ContentStream.ReadFully(bufferB, count) || !ByteArrayComparison.EqualsPrefix(bufferA, bufferB, readA))
                        return false;
                    if (readA < count)
                        break;
                    left -= readA;
                }
                return true;
            }
        }
        catch (Exception ex)
        {
            AppLog.LogError(ex, a.File.ToString());
            return false;
        }
    }

    private static ScanStatistics GetStatistics(List<Item> found, FileIndex groups)
    {
        var statistics = new ScanStatistics
        {
            TotalFileCount = found.Count,
            TotalFoundFilesSize = found.Sum(item => item.File.ContentLength),
            SymLinkCount = found.Count(item => item.IsLink),
            HardLinkCount = found.Where(item => !item.IsLink).GroupBy(item => item.Identity).Where(links => links.Count() > 1).Sum(links => links.Count()),
            DuplicatesCount = groups.Sum(group => group.Count - 1)
        };
        // The size the files would take with every duplicate content kept once.
        statistics.UniqueFilesSize = statistics.TotalFoundFilesSize - groups.Sum(group => (group.Count - 1) * group[0].ContentLength);
        return statistics;
    }
}
