/*
 * Builds small file trees in a fresh temporary folder for each test, runs ScanEngine over them
 * through Scan, and checks the groups it returns along with its statistics and file list. Each
 * test class instance owns its own folder: the constructor creates it and Dispose deletes it
 * recursively, so files written by one test never reach another. The tests differ mainly in how
 * they configure the ScanProfile before the run. Names turns the result into sorted, comma-joined
 * name lists, so expected groups can be compared as one string whatever order the scan produced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DuplicateSearcher.Enums;
using Mono.Unix;
using Xunit;

/// <summary>The scan for duplicates, media files by content without their tags, through ScanEngine.Run on temporary folders.</summary>
public class ScanTests : IDisposable
{
    /// <summary>
    /// The GUID in "N" form (32 hex digits, no dashes) makes each folder name unique, so separate
    /// instances and leftover folders cannot collide.
    /// </summary>
    private readonly string root = Path.Combine(Path.GetTempPath(), "scan-" + Guid.NewGuid().ToString("N"));

    public ScanTests() => Directory.CreateDirectory(root);

    /// <summary>
    /// Directory.Delete throws if root is missing, so a test that removes root must recreate it, as
    /// the first test does.
    /// </summary>
    public void Dispose() => Directory.Delete(root, true);

    /// <summary>
    /// Creates intermediate folders first so names like "sub/b2.txt" work, and returns the full
    /// path for later link creation.
    /// </summary>
    private string Write(string name, string text)
    {
        string path = Path.Combine(root, name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>
    /// Every scan starts from a profile that includes only root; configure runs after that default,
    /// so it can add filters or replace settings. The engine is returned too, because statistics
    /// and the file list are read from it after Run.
    /// </summary>
    private (FileIndex Groups, ScanEngine Scanner) Scan(Action<ScanProfile> configure = null)
    {
        var profile = new ScanProfile("test") { IncludePaths = new[] { root } };
        configure?.Invoke(profile);
        var scanner = new ScanEngine(new ScanSettings { Profile = profile }, new StatusReporter());
        return (scanner.Run(), scanner);
    }

    /// <summary>The groups as sorted lists of file names, sorted.</summary>
    private List<string> Names(Action<ScanProfile> configure = null) =>
        Scan(configure).Groups.Select(group => string.Join(",", group.Select(file => file.Name).OrderBy(name => name, StringComparer.Ordinal))).OrderBy(names => names, StringComparer.Ordinal).ToList();

    /// <summary>
    /// Six entries: a hard-linked pair, two identical texts in different folders, a unique text of
    /// the same nine-byte length, and an empty file. Only the two pairs should group, so the unique
    /// file must be told apart by content, not size.
    /// </summary>
    [Fact]
    public void ScanFindsHardLinkedAndIdenticalFilesAsGroups()
    {
        string a = Write("a.bin", "hard linked content");
        // CreateLink makes a hard link, so both names share one inode and each reports a LinkCount
        // of 2.
        new UnixFileInfo(a).CreateLink(Path.Combine(root, "a-link.bin"));
        Write("b1.txt", "same text");
        Write("sub/b2.txt", "same text");
        Write("unique.txt", "other txt");
        Write("empty.txt", "");

        // Groups are found by a member's name below because their order is not asserted.
        var (groups, scanner) = Scan(profile => profile.ThreadCount = 4);

        Assert.Equal(2, groups.Count);
        Candidate links = groups.Single(group => group.Any(file => file.Name == "a.bin"));
        Assert.Equal(new[] { "a-link.bin", "a.bin" }, links.Select(file => file.Name).OrderBy(n => n, StringComparer.Ordinal));
        Assert.All(links, file => Assert.Equal(2, file.LinkCount));
        Candidate copies = groups.Single(group => group.Any(file => file.Name == "b1.txt"));
        Assert.Equal(new[] { "b1.txt", "b2.txt" }, copies.Select(file => file.Name).OrderBy(n => n, StringComparer.Ordinal));
        // FindBestMatch must return the very group object holding each file, not an equal copy,
        // hence Assert.Same.
        foreach (IFileEntry file in groups.SelectMany(group => group))
            Assert.Same(groups.Single(group => group.Contains(file)), groups.FindBestMatch(file));
        // Totals include the empty and unique files; HardLinkCount counts both names of the linked
        // pair.
        Assert.Equal(6, scanner.Statistics.TotalFileCount);
        Assert.Equal(2, scanner.Statistics.HardLinkCount);
        Assert.Equal(2, scanner.Statistics.DuplicatesCount);
        Assert.Equal(6, scanner.Files.Count);

        // An empty folder, or one without duplicates, gives no groups and no error.
        Directory.Delete(root, true);
        Directory.CreateDirectory(root);
        Assert.Empty(Scan().Groups);
        // A single file has nothing to match, so the scan still returns no group.
        Write("x.txt", "x");
        Assert.Empty(Scan().Groups);
    }

    [Fact]
    public void FiltersLeaveOutFilesBySizeTypeNameAndHiddenFlag()
    {
        // Four identical pairs, distinct by size: 2 bytes, 10 bytes, hidden 6-byte dot-files, and
        // 4 bytes in the subfolder deep.
        Write("s1.txt", "12");
        Write("s2.txt", "12");
        Write("l1.dat", "1234567890");
        Write("l2.dat", "1234567890");
        Write(".h1", "hidden");
        Write(".h2", "hidden");
        Write("deep/d1.txt", "deep");
        Write("deep/d2.txt", "deep");
        string all = ".h1,.h2|d1.txt,d2.txt|l1.dat,l2.dat|s1.txt,s2.txt";

        Assert.Equal(all, string.Join("|", Names()));
        Assert.Equal("l1.dat,l2.dat", string.Join("|", Names(p => p.MinimumSize = 7)));
        // MaximumSize 6 still keeps the six-byte hidden pair, so that bound is inclusive.
        Assert.Equal(".h1,.h2|d1.txt,d2.txt|s1.txt,s2.txt", string.Join("|", Names(p => p.MaximumSize = 6)));
        // An extension matches with or without the dot and in any case: "TXT" includes both txt
        // pairs, and ".txt" excludes them.
        Assert.Equal("d1.txt,d2.txt|s1.txt,s2.txt", string.Join("|", Names(p => p.IncludeTypes = new[] { "TXT" })));
        Assert.Equal(".h1,.h2|l1.dat,l2.dat", string.Join("|", Names(p => p.ExcludeTypes = new[] { ".txt" })));
        // The ? wildcard matches one character, and case is ignored by default; with IgnoreCase
        // false the upper-case pattern matches nothing.
        Assert.Equal("s1.txt,s2.txt", string.Join("|", Names(p => p.NamePatterns = new[] { "S?.TXT" })));
        Assert.Empty(Names(p => { p.NamePatterns = new[] { "S?.TXT" }; p.IgnoreCase = false; }));
        // Path patterns are matched against the whole path, built here with a forward slash.
        Assert.Equal("d1.txt,d2.txt", string.Join("|", Names(p => p.PathPatterns = new[] { root + "/deep/d?.txt" })));
        Assert.Equal("d1.txt,d2.txt|l1.dat,l2.dat|s1.txt,s2.txt", string.Join("|", Names(p => p.SkipHiddenFiles = true)));
        // Turning off subfolders and excluding deep both lose only the deep pair.
        Assert.Equal(".h1,.h2|l1.dat,l2.dat|s1.txt,s2.txt", string.Join("|", Names(p => p.ScanSubfolders = false)));
        Assert.Equal(".h1,.h2|l1.dat,l2.dat|s1.txt,s2.txt", string.Join("|", Names(p => p.ExcludePaths = new[] { Path.Combine(root, "deep") })));
    }

    /// <summary>
    /// x and y are both six bytes and differ only in the last byte, so only the hash can separate
    /// them. Enum.Parse turns the theory's text into a HashAlg.
    /// </summary>
    [Theory]
    [InlineData("SHA1")]
    [InlineData("SHA256")]
    [InlineData("XxHash128")]
    public void EachHashAlgorithmSeparatesDifferentContentOfOneSize(string algorithm)
    {
        Write("x1.txt", "abcdef");
        Write("x2.txt", "abcdef");
        Write("y.txt", "abcdeg");

        Assert.Equal(new[] { "x1.txt,x2.txt" }, Names(p => p.HashAlgorithm = (HashAlg)Enum.Parse(typeof(HashAlg), algorithm)));
    }

    [Fact]
    public void ByteComparisonKeepsEqualFilesAndHonoursTheReadLimit()
    {
        // All three files are 19 bytes and share their first ten bytes, "same start". A full
        // comparison splits off y.txt, but with ReadLimit 10 the test expects all three in one
        // group.
        Write("x1.txt", "same start, end one");
        Write("x2.txt", "same start, end one");
        Write("y.txt", "same start, end two");

        Assert.Equal(new[] { "x1.txt,x2.txt" }, Names(p => p.CompareContents = true));
        var profile = new ScanProfile("limited") { IncludePaths = new[] { root }, CompareContents = true };
        var scanner = new ScanEngine(new ScanSettings { Profile = profile }, new StatusReporter()) { ReadLimit = 10 };
        Assert.Equal(3, scanner.Run().Single().Count);
    }

    [Fact]
    public void HardAndSymbolicLinksAreRecognisedByTheirTarget()
    {
        // a.txt and b.txt share one inode, copy.txt is an equal copy, and sym.txt is a symbolic
        // link to a.txt.
        string a = Write("a.txt", "content");
        new UnixFileInfo(a).CreateLink(Path.Combine(root, "b.txt"));
        Write("copy.txt", "content");
        new UnixSymbolicLinkInfo(Path.Combine(root, "sym.txt")).CreateSymbolicLinkTo(a);

        var (groups, scanner) = Scan(p => p.FollowLinks = true);
        Assert.Equal("a.txt,b.txt,copy.txt,sym.txt", string.Join(",", groups.Single().Select(file => file.Name).OrderBy(n => n, StringComparer.Ordinal)));
        Assert.Equal(2, scanner.Statistics.HardLinkCount);
        Assert.Equal(1, scanner.Statistics.SymLinkCount);
        Assert.True(groups.Single().Single(file => file.Name == "sym.txt").IsSymbolicLink);
        // With FollowLinks off, the symbolic link is left out while the hard links still group.
        Assert.Equal(new[] { "a.txt,b.txt,copy.txt" }, Names(p => p.FollowLinks = false));
        // A file's final path keeps its name.
        Assert.Equal(a, FilePath.ToText(PathResolver.ResolveFinalPath(FilePath.FromText(a))));
    }

    [Fact]
    public void MediaFilesThatDifferOnlyInTagsAreDuplicates()
    {
        // Twenty MPEG-1 layer III frames (128 kbit/s, 44.1 kHz, 417 bytes each) of silence.
        var audio = new byte[20 * 417];
        // Only each frame's first four bytes are set; the rest of the buffer stays zero.
        for (int i = 0; i < audio.Length; i += 417)
            new byte[] { 0xFF, 0xFB, 0x90, 0x00 }.CopyTo(audio, i);
        foreach (var (name, title) in new[] { ("t1.mp3", "One"), ("t2.mp3", "A much longer second title") })
        {
            string path = Path.Combine(root, name);
            File.WriteAllBytes(path, audio);
            // TagLib writes a title of a different length into each file, so the two files end up
            // with different sizes.
            using (var file = TagLib.File.Create(path))
            {
                file.Tag.Title = title;
                file.Save();
            }
        }
        Assert.NotEqual(new FileInfo(Path.Combine(root, "t1.mp3")).Length, new FileInfo(Path.Combine(root, "t2.mp3")).Length);

        // Despite the different lengths, the content comparison is expected to group the two
        // files.
        Assert.Equal(new[] { "t1.mp3,t2.mp3" }, Names(p => p.CompareContents = true));
        // Even without CompareContents the two files form one group, and the entry's Metadata is a
        // FileMetadata with tag text.
        Assert.NotEmpty(((FileMetadata)Scan().Groups.Single().Single(file => file.Name == "t1.mp3").Metadata).TagText);
    }

    [Fact]
    public void ResultsListOfTheRunningProgramShowsAnIconForFilesWithAndWithoutAnExtension()
    {
        // One pair has an extension and one has none, so the icon lookup is exercised for both
        // kinds.
        Write("a.txt", "same");
        Write("b.txt", "same");
        Write("noext_a", "other");
        Write("noext_b", "other");
        FileIndex found = Scan().Groups;
        var shown = new List<string>();
        // The form is touched only on its own thread through Invoke; RunMainWindow starts the
        // program and closes it afterwards.
        UpdateTests.RunMainWindow(form => form.Invoke((Action)(() =>
        {
            form.ShowGroups(found);
            ListView list = UpdateTests.Field<ListView>(form, "results");
            // Counts only rows tagged with a file entry whose ImageKey is in the small image list,
            // so a row without a loaded icon is left out.
            shown.AddRange(list.Items.Cast<ListViewItem>().Where(item => item.Tag is IFileEntry && list.SmallImageList.Images.ContainsKey(item.ImageKey)).Select(item => item.Text));
        })));
        Assert.Equal(new[] { "a.txt", "b.txt", "noext_a", "noext_b" }, shown.OrderBy(n => n, StringComparer.Ordinal));
    }
}
