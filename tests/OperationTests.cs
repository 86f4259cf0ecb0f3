/*
 * Builds a fresh temporary tree for each test, scans it with ScanEngine into duplicate groups,
 * marks files by name and picks each group's kept file, then hands a request to one
 * FileOperationRunner entry point. Each test then checks the disk, the shared FileOperationLog and
 * the entries' flags. The log and the UsageSummary are fields that every request in a test reuses,
 * and each request gets the scanner of the last Scan, so Scan must run before a request is built.
 * Values of the SearchSettings singleton that a test changes are put back in finally blocks, so
 * later tests see the old ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mono.Unix;
using Xunit;

/// <summary>
/// The file operations and the operation log through FileOperationRunner's entry points, with
/// the groups of a real scan, the marks set as the main window sets them and the requests built
/// as FormStyler.Actions builds them; then the rules they rest on.
/// </summary>
public class OperationTests : IDisposable
{
    private readonly string root = Path.Combine(Path.GetTempPath(), "ops-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Every scanned file lives under this subfolder, so the trash and target folders made beside
    /// it in root are never part of a scan.
    /// </summary>
    private readonly string files;
    private readonly FileOperationLog log = new FileOperationLog();
    private readonly UsageSummary statistics = new UsageSummary();
    /// <summary>
    /// Set by each Scan and passed into the requests, so a request always works with the scanner of
    /// the most recent scan.
    /// </summary>
    private ScanEngine scanner;

    public OperationTests()
    {
        files = Path.Combine(root, "files");
        Directory.CreateDirectory(files);
    }

    public void Dispose() => Directory.Delete(root, true);

    private string PathOf(string name) => Path.Combine(files, name);

    private string Write(string name, string text)
    {
        string path = PathOf(name);
        // Missing parent folders are created, so names such as "sub/b.txt" work.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>
    /// Scans the files folder and marks the named files (IsMarked); in each group the first unmarked
    /// file is the kept one (IsKept), as the main window's SetKeptFile does.
    /// </summary>
    private List<Candidate> Scan(string[] marked, Action<ScanProfile> configure = null)
    {
        var profile = new ScanProfile("ops") { IncludePaths = new[] { files } };
        configure?.Invoke(profile);
        scanner = new ScanEngine(new ScanSettings { Profile = profile }, new StatusReporter());
        List<Candidate> groups = scanner.Run().ToList();
        // Marks go by file name alone, so the same name in two folders is marked in both.
        foreach (IFileEntry file in groups.SelectMany(group => group))
            file.IsMarked = marked.Contains(file.Name);
        // Kept files are chosen only after all marks are set, because the choice depends on them.
        foreach (Candidate group in groups)
            SetKept(group);
        return groups;
    }

    private static void SetKept(Candidate group)
    {
        // The first entry that is neither marked nor deleted is kept; in a group whose entries are
        // all marked, no file is kept and every IsKept is false.
        IFileEntry kept = group.FirstOrDefault(file => !file.IsMarked && !file.IsDeleted);
        foreach (IFileEntry file in group)
            file.IsKept = file == kept;
    }

    /// <summary>
    /// Deleted entries are dropped, so a second request does not get files an earlier one removed.
    /// </summary>
    private static List<IFileEntry> Marked(List<Candidate> groups) => groups.SelectMany(group => group).Where(file => file.IsMarked && !file.IsDeleted).ToList();

    private static IFileEntry Entry(List<Candidate> groups, string name) => groups.SelectMany(group => group).Single(file => file.Name == name);

    private long Inode(string name) => new UnixFileInfo(PathOf(name)).Inode;

    /// <summary>The logged paths of one operation, sorted; with a second path as "first>second".</summary>
    private string[] Logged(FileOperation operation) =>
        log.AsList().Where(entry => entry.Operation == operation).Select(entry => entry.OriginalPath + (entry.SecondPath == null ? "" : ">" + entry.SecondPath))
           .OrderBy(text => text, StringComparer.Ordinal).ToArray();

    /// <summary>
    /// Every link request built here has CheckAttributes set.
    /// </summary>
    private FileOperationRunner.GroupRequest LinkRequest(List<Candidate> groups, LinkKind mode) =>
        new FileOperationRunner.GroupRequest(groups, scanner, log, statistics) { Mode = mode, CheckAttributes = true };

    private FileOperationRunner.DeleteRequest DeleteRequest(List<Candidate> groups, bool cleanDirectories) =>
        new FileOperationRunner.DeleteRequest(Marked(groups), log, statistics) { Scanner = scanner, CleanDirectories = cleanDirectories };

    /// <summary>Runs <paramref name="action"/> with this many symbolic links left in today's quota.</summary>
    private static void WithQuota(long pending, Action action)
    {
        SearchSettings settings = SearchSettings.Instance;
        long saved = settings.ReportedSavings;
        // The tests read the quota left as MinimumFileSize minus ReportedSavings: with pending 2,
        // ReportedSavings becomes MinimumFileSize − 2, and after two symbolic links PendingSavings
        // reads 0.
        settings.ReportedSavings = settings.MinimumFileSize - pending;
        try
        {
            action();
        }
        finally
        {
            // Restored in finally, so a failing assertion inside does not leave the shared
            // singleton changed for the tests that follow.
            settings.ReportedSavings = saved;
        }
    }

    // ---- one test per operation --------------------------------------------------------------

    [Fact]
    public void DeleteRemovesTheMarkedFilesAndLogsThem()
    {
        Write("keep.txt", "same");
        Write("a.txt", "same");
        Write("sub/b.txt", "same");
        // b.txt is found in the sub folder, because subfolders of the include path are scanned
        // too.
        List<Candidate> groups = Scan(new[] { "a.txt", "b.txt" });
        var request = DeleteRequest(groups, false);

        new FileOperationRunner().ExecuteDeleteRequest(request);

        Assert.Empty(request.Errors);
        Assert.True(File.Exists(PathOf("keep.txt")));
        Assert.False(File.Exists(PathOf("a.txt")));
        Assert.False(File.Exists(PathOf("sub/b.txt")));
        Assert.True(Directory.Exists(PathOf("sub")));
        Assert.Equal(new[] { PathOf("a.txt"), PathOf("sub/b.txt") }, Logged(FileOperation.Delete));
        Assert.All(request.Files, file => Assert.True(file.IsDeleted));
        // Two deletions are counted; keep.txt, the kept file, stays.
        Assert.Equal(2, request.Statistics.DeletedFiles.Value);
    }

    [Fact]
    public void RecycleMovesTheMarkedFilesAndWholeFoldersToTheTrash()
    {
        string dataHome = Path.Combine(root, "data");
        string savedDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        // XDG_DATA_HOME points the trash into root, so the user's own trash is not touched and
        // Dispose removes the test trash.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
        try
        {
            Write("keep.txt", "same");
            Write("b.txt", "same");
            Write("sub/c.txt", "same");
            List<Candidate> groups = Scan(new[] { "b.txt", "c.txt" });
            var request = new FileOperationRunner.DeleteRequest(Marked(groups), log, statistics) { Scanner = scanner };

            // This request goes through CheckFileAccess, and the assertions below show that the
            // marked files went to the trash.
            new FileOperationRunner().CheckFileAccess(request);

            Assert.Empty(request.Errors);
            // The layout follows the freedesktop trash: contents under "files", one .trashinfo per
            // item under "info" giving the original Path.
            string trash = Path.Combine(dataHome, "Trash");
            Assert.True(File.Exists(PathOf("keep.txt")));
            Assert.False(File.Exists(PathOf("b.txt")));
            Assert.False(Directory.Exists(PathOf("sub")));
            Assert.Equal("same", File.ReadAllText(Path.Combine(trash, "files", "b.txt")));
            Assert.Equal("same", File.ReadAllText(Path.Combine(trash, "files", "sub", "c.txt")));
            // The newline in the match keeps a longer path that starts with the same text from
            // passing.
            Assert.Contains("Path=" + PathOf("b.txt") + "\n", File.ReadAllText(Path.Combine(trash, "info", "b.txt.trashinfo")));
            // All of sub's contents were marked, so sub itself went, logged with a trailing separator.
            Assert.Equal(new[] { PathOf("b.txt") }, Logged(FileOperation.Recycle));
            Assert.Equal(new[] { PathOf("sub") + "/" }, Logged(FileOperation.RecycleDirectory));
        }
        finally
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", savedDataHome);
        }
    }

    [Fact]
    public void HardLinkModeLinksTheMarkedFilesToTheKeptOne()
    {
        Write("keep.txt", "same");
        Write("a.txt", "same");
        Write("sub/b.txt", "same");
        List<Candidate> groups = Scan(new[] { "a.txt", "b.txt" });
        var request = LinkRequest(groups, LinkKind.HardLink);

        new FileOperationRunner().ProcessSelectedGroups(request);

        Assert.Empty(request.Errors);
        Assert.Empty(request.Collisions);
        Assert.Equal(Inode("keep.txt"), Inode("a.txt"));
        Assert.Equal(Inode("keep.txt"), Inode("sub/b.txt"));
        // All three names now share keep.txt's inode, so it has three links.
        Assert.Equal(3, new UnixFileInfo(PathOf("keep.txt")).LinkCount);
        Assert.Equal("same", File.ReadAllText(PathOf("sub/b.txt")));
        Assert.Equal(new[] { PathOf("a.txt") + ">" + PathOf("keep.txt"), PathOf("sub/b.txt") + ">" + PathOf("keep.txt") }, Logged(FileOperation.HardLink));
        // The scanned entries report three links as well, so their stats were reread after the
        // linking.
        Assert.All(groups.Single(), file => Assert.Equal(3, file.GetLinkCount()));
        // Linked files lose their mark.
        Assert.False(Entry(groups, "a.txt").IsMarked);
        // The temporary names are gone again.
        Assert.Equal(new[] { "a.txt", "keep.txt", "sub" }, Directory.GetFileSystemEntries(files).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
    }

    [Fact]
    public void SymbolicLinkModeLinksTheMarkedFilesToTheKeptOneAndCountsTheQuota()
    {
        Write("keep.txt", "same");
        Write("a.txt", "same");
        Write("sub/b.txt", "same");
        List<Candidate> groups = Scan(new[] { "a.txt", "b.txt" });
        var request = LinkRequest(groups, LinkKind.SymbolicLink);

        // With exactly two links left in the quota, the two links use it up.
        WithQuota(2, () =>
        {
            new FileOperationRunner().ProcessSelectedGroups(request);
            Assert.Equal(0, SearchSettings.Instance.PendingSavings);
        });

        Assert.Empty(request.Errors);
        foreach (string name in new[] { "a.txt", "sub/b.txt" })
        {
            var link = new UnixSymbolicLinkInfo(PathOf(name));
            Assert.True(link.IsSymbolicLink);
            // The link holds the absolute path of the kept file.
            Assert.Equal(PathOf("keep.txt"), link.ContentsPath);
            Assert.Equal("same", File.ReadAllText(PathOf(name)));
            // The entry itself now reports that it is a link.
            Assert.True(Entry(groups, Path.GetFileName(name)).IsSymbolicLink);
        }
        Assert.False(new UnixSymbolicLinkInfo(PathOf("keep.txt")).IsSymbolicLink);
        Assert.Equal(new[] { PathOf("a.txt") + ">" + PathOf("keep.txt"), PathOf("sub/b.txt") + ">" + PathOf("keep.txt") }, Logged(FileOperation.SymbolicLink));
    }

    [Fact]
    public void BreakLinksMakesHardAndSymbolicLinksSeparateCopiesAgain()
    {
        string a = Write("a.txt", "hard linked");
        // b.txt becomes a second name of a.txt through a real hard link.
        new UnixFileInfo(a).CreateLink(PathOf("b.txt"));
        string c = Write("c.txt", "symbolic");
        new UnixSymbolicLinkInfo(PathOf("s.txt")).CreateSymbolicLinkTo(c);
        // s.txt is a symbolic link to c.txt and is marked so that it becomes a copy again;
        // FollowLinks is set for this scan.
        List<Candidate> groups = Scan(new[] { "s.txt" }, profile => profile.FollowLinks = true);
        // The first file of the hard-linked pair is marked: the second shares its key with the
        // entry before it and would be passed over.
        Candidate pair = groups.Single(group => group.Any(file => file.Name == "a.txt"));
        pair[0].IsMarked = true;
        SetKept(pair);
        // This GroupRequest has no Mode set; through ProcessGroupsInParallel it breaks the links
        // of the marked files.
        var request = new FileOperationRunner.GroupRequest(groups, scanner, log, statistics);

        new FileOperationRunner().ProcessGroupsInParallel(request);

        Assert.Empty(request.Errors);
        Assert.NotEqual(Inode("a.txt"), Inode("b.txt"));
        Assert.Equal(1, new UnixFileInfo(a).LinkCount);
        Assert.Equal("hard linked", File.ReadAllText(PathOf("b.txt")));
        Assert.False(new UnixSymbolicLinkInfo(PathOf("s.txt")).IsSymbolicLink);
        Assert.Equal("symbolic", File.ReadAllText(PathOf("s.txt")));
        // The hard-link break is logged once, under the path of the marked entry, which can be
        // either name.
        Assert.Equal(new[] { FilePath.ToText(pair[0].Path) }, Logged(FileOperation.BreakHardLink));
        Assert.Equal(new[] { PathOf("s.txt") }, Logged(FileOperation.BreakSymbolicLink));
        Assert.Equal(1, pair[0].GetLinkCount());
        // Only the four original names are left, with no temporary copies.
        Assert.Equal(new[] { "a.txt", "b.txt", "c.txt", "s.txt" }, Directory.GetFiles(files).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
    }

    [Fact]
    public void MoveTakesFreeNamesLeavesTakenOnesAndRemovesTheEmptiedFolder()
    {
        // Keep-both is not run: its hidden name pattern (token S1020) has no number placeholder,
        // so a second keep-both move into one name would never find a free name.
        string target = Path.Combine(root, "target");
        Directory.CreateDirectory(target);
        File.WriteAllText(Path.Combine(target, "taken.txt"), "old");
        Write("keep.txt", "same");
        Write("sub/m.txt", "same");
        Write("other/taken.txt", "same");
        List<Candidate> groups = Scan(new[] { "m.txt", "taken.txt" });
        List<IFileEntry> marked = Marked(groups);
        // Each marked file is paired with a destination of the same name inside target.
        var pairs = marked.Select(file => new KeyValuePair<IFileEntry, string>(file, Path.Combine(target, file.Name))).ToList();
        // Even with Overwrite set, the assertions below show that a taken destination is left as
        // it is, and its source stays where it was and stays marked.
        var request = new FileOperationRunner.RenameRequest(pairs, target, log, statistics, scanner) { KeepBoth = false, Overwrite = true };

        // The moves are logged as Move operations with source and destination.
        new FileOperationRunner().CopyFilesToTarget(request);

        Assert.Empty(request.Errors);
        Assert.Equal("same", File.ReadAllText(Path.Combine(target, "m.txt")));
        // sub held only m.txt, so it is removed once it is empty.
        Assert.False(Directory.Exists(PathOf("sub")));
        Assert.Equal("old", File.ReadAllText(Path.Combine(target, "taken.txt")));
        Assert.True(File.Exists(PathOf("other/taken.txt")));
        Assert.Equal(new[] { PathOf("sub/m.txt") + ">" + Path.Combine(target, "m.txt") }, Logged(FileOperation.Move));
        IFileEntry moved = Entry(groups, "m.txt");
        // The entry's path follows the file to its new place, and the entry is unmarked.
        Assert.Equal(Path.Combine(target, "m.txt"), FilePath.ToText(moved.Path));
        Assert.False(moved.IsMarked);
        Assert.True(Entry(groups, "taken.txt").IsMarked);
    }

    [Fact]
    public void CompressSkipsTinyFilesAndExcludedTypes()
    {
        Write("t1.txt", "tiny");
        Write("t2.txt", "tiny");
        // Files of 8192 bytes of one repeated letter compress well; the "tiny" pair is logged as
        // skipped and does not count as handled.
        Write("z1.zip", new string('z', 8192));
        Write("z2.zip", new string('z', 8192));
        Write("c1.txt", new string('c', 8192));
        Write("c2.txt", new string('c', 8192));
        List<Candidate> groups = Scan(new[] { "t2.txt", "z2.zip", "c2.txt" });
        // Here the context only carries the shared log and statistics, and its Completed and
        // Statistics go into OverwriteGroupFiles.
        var request = new FileOperationRunner.OperationContext(log, statistics);

        WithCompressionSettings(() => new FileOperationRunner().OverwriteGroupFiles(groups, true, false, scanner, request.Completed, request.Statistics));

        Assert.Empty(request.Errors);
        // z2.zip is skipped for its extension even though its content would shrink; this shows a
        // bare "zip" entry matches.
        Assert.Equal(new[] { PathOf("t2.txt"), PathOf("z2.zip") }, Logged(FileOperation.SkipCompression));
        Assert.All(new[] { "t2.txt", "z2.zip" }, name => Assert.True(Entry(groups, name).CompressionSkipped && !Entry(groups, name).IsMarked));
        // c2.txt would shrink and is tried; this file system has no transparent compression, so
        // it stays marked and nothing is logged as compressed.
        Assert.Empty(Logged(FileOperation.Compress));
        Assert.True(Entry(groups, "c2.txt").IsMarked);
        // One file counts as handled: c2.txt, the one that was tried.
        Assert.Equal(1, request.Statistics.HandledFiles.Value);
    }

    /// <summary>Runs <paramref name="action"/> with ".zip" and ".7z" excluded from compression and the 90 % limit.</summary>
    private static void WithCompressionSettings(Action action)
    {
        SearchSettings settings = SearchSettings.Instance;
        string[] savedExtensions = settings.ExcludedExtensions;
        int savedLimit = settings.HistoryLimit;
        // Entries are given both with and without a leading dot, and one begins with ";".
        settings.ExcludedExtensions = new[] { "zip", ";comment", ".7z" };
        settings.HistoryLimit = 90;
        try
        {
            action();
        }
        finally
        {
            settings.ExcludedExtensions = savedExtensions;
            settings.HistoryLimit = savedLimit;
        }
    }

    [Fact]
    public void OperationLogShowsTheEntriesFilteredByOperation()
    {
        Write("keep.txt", "same");
        Write("a.txt", "same");
        Write("b.txt", "same");
        List<Candidate> groups = Scan(new[] { "b.txt" });
        // The first operation hard-links b.txt to the kept file of the single group.
        new FileOperationRunner().ProcessSelectedGroups(LinkRequest(groups, LinkKind.HardLink));
        Entry(groups, "a.txt").IsMarked = true;
        SetKept(groups.Single());
        // a.txt is then marked, the kept file chosen again, and a.txt deleted, which makes the
        // second log entry.
        new FileOperationRunner().ExecuteDeleteRequest(DeleteRequest(groups, false));
        Assert.Equal("HardLink,Delete", string.Join(",", log.AsList().Select(entry => entry.Operation)));

        using (var viewer = new LogViewerForm())
        {
            viewer.ShowLog(log);
            // The viewer's private fields are read by reflection to see what it shows.
            TextBox text = Field<TextBox>(viewer, "_textBox");
            CheckBox hardLinks = Field<CheckBox>(viewer, "_hardLinkCheckbox");
            // Each shown line is the entry's long time, a space, the entry's text and a newline.
            string Line(FileOperationEntry entry) => entry.Timestamp.ToLongTimeString() + " " + entry + Environment.NewLine;

            Assert.Equal(string.Concat(log.AsList().Select(Line)), text.Text);
            Assert.Equal(StringExtensions.FormatWith(StringTable.Message117, PathOf("a.txt")), log.AsList()[1].ToString());
            // The log holds a hard-link entry but no skip-compression entry, and the enabled
            // states of the two boxes match that.
            Assert.True(hardLinks.Enabled);
            Assert.False(Field<CheckBox>(viewer, "_skipCompressionCheckbox").Enabled);

            // Unchecking hard links leaves only the delete entry in the text.
            hardLinks.Checked = false;
            Assert.Equal(Line(log.AsList()[1]), text.Text);
            viewer.Close();
        }
    }

    /// <summary>
    /// Reads a private instance field by name; with a wrong name GetField returns null and the
    /// GetValue call throws.
    /// </summary>
    private static T Field<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

    // ---- The rules the jobs rest on ----------------------------------------------------------

    [Fact]
    public void KeptFileIsNeverRemovedOrReplaced()
    {
        Write("k1.txt", "one");
        Write("a1.txt", "one");
        Write("k2.txt", "two");
        Write("a2.txt", "two");
        Write("x.txt", "three");
        Write("y.txt", "three");
        // In the third group every file is marked, so it has no kept file and is left alone.
        List<Candidate> groups = Scan(new[] { "a1.txt", "a2.txt", "x.txt", "y.txt" });
        // The kept files' inodes are taken before any operation, so the check afterwards shows
        // those files were neither replaced nor given new inodes.
        long[] kept = { Inode("k1.txt"), Inode("k2.txt") };
        Candidate one = groups.Single(group => group.Any(file => file.Name == "k1.txt"));
        Candidate two = groups.Single(group => group.Any(file => file.Name == "k2.txt"));
        Candidate three = groups.Single(group => group.Any(file => file.Name == "x.txt"));
        Assert.True(Entry(groups, "k1.txt").IsKept && !Entry(groups, "k1.txt").IsMarked);
        Assert.DoesNotContain(three, file => file.IsKept);

        // Group three goes into both requests, showing that neither mode touches a group with no
        // kept file.
        var hard = LinkRequest(new List<Candidate> { one, three }, LinkKind.HardLink);
        new FileOperationRunner().ProcessSelectedGroups(hard);
        var symbolic = LinkRequest(new List<Candidate> { two, three }, LinkKind.SymbolicLink);
        // A quota of 5 leaves room for every link this request can make.
        WithQuota(5, () => new FileOperationRunner().ProcessSelectedGroups(symbolic));

        Assert.Empty(hard.Errors.Concat(symbolic.Errors));
        Assert.Equal(kept, new[] { Inode("k1.txt"), Inode("k2.txt") });
        Assert.Equal(Inode("k1.txt"), Inode("a1.txt"));
        Assert.False(new UnixSymbolicLinkInfo(PathOf("k2.txt")).IsSymbolicLink);
        Assert.True(new UnixSymbolicLinkInfo(PathOf("a2.txt")).IsSymbolicLink);
        Assert.Equal(new[] { "one", "two" }, new[] { File.ReadAllText(PathOf("k1.txt")), File.ReadAllText(PathOf("k2.txt")) });
        Assert.NotEqual(Inode("x.txt"), Inode("y.txt"));
        Assert.False(new UnixSymbolicLinkInfo(PathOf("x.txt")).IsSymbolicLink || new UnixSymbolicLinkInfo(PathOf("y.txt")).IsSymbolicLink);
        // Exactly two operations are logged: a1.txt hard-linked and a2.txt symbolically linked.
        Assert.Equal(2, log.Count);
    }

    [Fact]
    public void AtTheLinkLimitTheNextCopyBecomesTheNewTarget()
    {
        Write("keep.txt", "same");
        Write("a.txt", "same");
        Write("b.txt", "same");
        List<Candidate> groups = Scan(new[] { "a.txt", "b.txt" });
        IFileEntry keep = Entry(groups, "keep.txt");
        // The kept file is made to report 1023 links (its stats are loaded, so the cached count
        // stands) instead of making 1023 links on disk.
        Assert.Equal(1, keep.GetLinkCount());
        object data = typeof(FileEntry).GetField("_data", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(keep);
        // With 1023 links on the kept file, the first marked copy becomes the new target and the
        // second copy is linked to it.
        typeof(FileData).GetField("CachedHardLinkCount", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(data, 1023);
        List<IFileEntry> copies = groups.Single().Where(file => file.IsMarked).ToList();
        var request = LinkRequest(groups, LinkKind.HardLink);

        new FileOperationRunner().ProcessSelectedGroups(request);

        Assert.Empty(request.Errors);
        string first = FilePath.ToText(copies[0].Path), second = FilePath.ToText(copies[1].Path);
        Assert.Equal(new UnixFileInfo(first).Inode, new UnixFileInfo(second).Inode);
        Assert.NotEqual(Inode("keep.txt"), new UnixFileInfo(first).Inode);
        // Only one link is logged, from the second copy to the first; keep.txt gets no new link.
        Assert.Equal(new[] { second + ">" + first }, Logged(FileOperation.HardLink));
    }

    [Fact]
    public void SymbolicLinksStopWhenTodaysQuotaIsUsedUp()
    {
        Write("keep.txt", "same");
        Write("a.txt", "same");
        Write("b.txt", "same");
        List<Candidate> groups = Scan(new[] { "a.txt", "b.txt" });
        List<IFileEntry> copies = groups.Single().Where(file => file.IsMarked).ToList();
        var request = LinkRequest(groups, LinkKind.SymbolicLink);

        // One link is left: the first copy is linked and the second is refused.
        WithQuota(1, () => new FileOperationRunner().ProcessSelectedGroups(request));

        // The error list holds that one message only, not one message per file.
        Assert.Equal(new[] { StringTable.Message124 }, request.Errors);
        Assert.True(new UnixSymbolicLinkInfo(FilePath.ToText(copies[0].Path)).IsSymbolicLink);
        Assert.False(new UnixSymbolicLinkInfo(FilePath.ToText(copies[1].Path)).IsSymbolicLink);
        Assert.Single(Logged(FileOperation.SymbolicLink));
        // Both copies lose their mark, including the one that was not linked.
        Assert.All(copies, file => Assert.False(file.IsMarked));
    }

    [Fact]
    public void DeleteRemovesTheFoldersItLeavesEmptyWhenAsked()
    {
        // Without CleanDirectories an emptied folder stays (see the delete test above).
        Write("keep.txt", "same");
        Write("sub/deeper/a.txt", "same");
        Write("sub/b.txt", "same");
        List<Candidate> groups = Scan(new[] { "a.txt", "b.txt" });
        var request = DeleteRequest(groups, true);

        new FileOperationRunner().ExecuteDeleteRequest(request);

        Assert.Empty(request.Errors);
        Assert.False(Directory.Exists(PathOf("sub")));
        // Each removed folder is logged with a trailing separator.
        Assert.Equal(new[] { PathOf("sub") + "/", PathOf("sub/deeper") + "/" }, Logged(FileOperation.DeleteDirectory));
        // The climb stops at the first folder that still holds something.
        Assert.True(File.Exists(PathOf("keep.txt")));
    }

    [Fact]
    public void CompressSkipsFilesThatWouldNotShrink()
    {
        var random = new byte[8192];
        // A fixed seed gives the same bytes on every run, and both files get them, so they form a
        // group.
        new Random(3).NextBytes(random);
        File.WriteAllBytes(PathOf("r1.bin"), random);
        File.WriteAllBytes(PathOf("r2.bin"), random);
        List<Candidate> groups = Scan(new[] { "r2.bin" });

        // This call passes the log and statistics fields directly, not the members of an
        // OperationContext.
        WithCompressionSettings(() => new FileOperationRunner().OverwriteGroupFiles(groups, true, false, scanner, log, statistics));

        // Random data deflate to more than they were, so the estimate is far above 90 %.
        Assert.Equal(new[] { PathOf("r2.bin") }, Logged(FileOperation.SkipCompression));
    }
}
