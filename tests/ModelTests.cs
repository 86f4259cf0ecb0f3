/*
 * Checks two parts of the file model through real scans of a temporary folder. The first test
 * makes a hard link through ArchiveReader.CreateHardLink and confirms that the scanned entries'
 * link counts and identity keys follow it once the entries reread their id and stats. The second
 * checks that FindBestMatch returns the group that holds a file, and null for a file with no copy
 * or for null.
 */
using System;
using System.IO;
using System.Linq;
using Mono.Unix;
using Xunit;

/// <summary>The file model: link identity of scanned entries and finding a file's group.</summary>
public class ModelTests : IDisposable
{
    private readonly string root = Path.Combine(Path.GetTempPath(), "model-" + Guid.NewGuid().ToString("N"));

    public ModelTests() => Directory.CreateDirectory(root);

    public void Dispose() => Directory.Delete(root, true);

    private string Write(string name, string text)
    {
        string path = Path.Combine(root, name);
        File.WriteAllText(path, text);
        return path;
    }

    private ScanEngine NewScanner() =>
        new ScanEngine(new ScanSettings { Profile = new ScanProfile("model") { IncludePaths = new[] { root } } }, new StatusReporter());

    [Fact]
    public void HardLinkMadeThroughTheNativeLayerIsSeenByLinkCountAndIdentity()
    {
        string a = Write("a.txt", "same");
        string b = Write("b.txt", "same");
        // The two files with equal text form the only group the scan reports.
        Candidate group = NewScanner().Run().Single();
        IFileEntry first = group.Single(file => file.Name == "a.txt");
        IFileEntry second = group.Single(file => file.Name == "b.txt");
        Assert.Equal(1, first.GetLinkCount());
        // Two separate files start with one link each and different keys.
        Assert.False(first.HasSameKey(second));

        // A taken name is refused; a free one becomes a second name of the same file.
        Assert.False(ArchiveReader.CreateHardLink(b, a, IntPtr.Zero));
        File.Delete(b);
        Assert.True(ArchiveReader.CreateHardLink(b, a, IntPtr.Zero));
        // The entries keep the stats they loaded, so both reread them here; without this the old
        // count of 1 and the old keys would stand.
        first.ReadFileId();
        second.RefreshStats(true);

        // Both names share one inode, which shows the native call made a real hard link.
        Assert.Equal(new UnixFileInfo(a).Inode, new UnixFileInfo(b).Inode);
        Assert.Equal(2, first.GetLinkCount());
        Assert.Equal(2, second.GetLinkCount());
        Assert.True(first.HasSameKey(second));
        Assert.True(second.IsSameFileAs(first));
    }

    [Fact]
    public void FindBestMatchFindsTheGroupOfAFile()
    {
        Write("x1.txt", "one");
        Write("x2.txt", "one");
        Write("y1.txt", "two");
        Write("y2.txt", "two");
        Write("unique.txt", "three and more");
        ScanEngine scanner = NewScanner();
        FileIndex groups = scanner.Run();

        // unique.txt has no copy, so only the x pair and the y pair form groups.
        Assert.Equal(2, groups.Count);
        foreach (Candidate group in groups)
            Assert.All(group, file => Assert.Same(group, groups.FindBestMatch(file)));
        // A scanned file that belongs to no group has no match.
        Assert.Null(groups.FindBestMatch(scanner.Files.Single(file => file.Name == "unique.txt")));
        Assert.Null(groups.FindBestMatch(null));
    }
}
