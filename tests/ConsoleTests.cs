/*
 * Exercises the command text of LicenseStore and the console window ConfigForm against a temporary
 * folder holding two files with equal text, one of them in a subfolder, and one file with
 * different text. RunCommands parses every line first and returns false, with one message per bad
 * line, when any line is unknown. Valid commands run on a worker whose task is Running, so Run
 * waits on it before handing back the log. Options inside the brackets change which files are
 * compared and which result lines are reported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class ConsoleTests : IDisposable
{
    /// <summary>
    /// A new folder name per test instance keeps repeated or parallel runs apart; Dispose removes
    /// it with all its contents.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "console-" + Guid.NewGuid().ToString("N"));

    public ConsoleTests()
    {
        Directory.CreateDirectory(Path.Combine(folder, "sub"));
        File.WriteAllText(Path.Combine(folder, "a.txt"), "same content");
        File.WriteAllText(Path.Combine(folder, "sub", "b.txt"), "same content");
        File.WriteAllText(Path.Combine(folder, "unique.txt"), "other content");
    }

    public void Dispose() => Directory.Delete(folder, true);

    private static List<string> Run(LicenseStore model, string text)
    {
        var log = new List<string>();
        // Without a synchronization context the results reach the log on the worker thread.
        SynchronizationContext.SetSynchronizationContext(null);
        Assert.True(model.RunCommands(text, false, log.Add));
        // Waiting on Running lets the worker finish adding its result lines before the list is
        // returned to the caller.
        model.Running.Wait();
        return log;
    }

    [Fact]
    public void FileLineListsDuplicatesAndOnlyDuplicatesHidesTheOthers()
    {
        var model = new LicenseStore();
        // Here the folder is given in braces and in the second run bare; both forms are accepted.
        List<string> log = Run(model, "file [ applyToSubDir, {" + folder + "} ]");
        // The two members of the first duplicate group are logged with "  #1 ", a file with no
        // copy with "  OK ".
        Assert.Equal(2, log.Count(line => line.StartsWith("  #1 ")));
        Assert.Contains(log, line => line.StartsWith("  OK ") && line.EndsWith("unique.txt"));

        // With IsHideOk set, the lines for files without a copy are no longer logged, while the
        // group lines stay.
        model.IsHideOk = true;
        log = Run(model, "file [ applyToSubDir, " + folder + " ]");
        Assert.DoesNotContain(log, line => line.StartsWith("  OK "));
        Assert.Equal(2, log.Count(line => line.StartsWith("  #1 ")));
    }

    [Fact]
    public void OptionsChangeWhatIsSearched()
    {
        var model = new LicenseStore();
        // Without applyToSubDir the copy in the subfolder is not searched.
        Assert.DoesNotContain(Run(model, "file [ " + folder + " ]"), line => line.StartsWith("  #"));
        // A file larger than maxSeachSize is not searched.
        Assert.DoesNotContain(Run(model, "file [ applyToSubDir, maxSeachSize: 5B, " + folder + " ]"), line => line.StartsWith("  #"));
        // Reading only the first bytes makes files that differ later equal.
        File.WriteAllText(Path.Combine(folder, "unique2.txt"), "other CONTENT");
        // Only unique.txt and unique2.txt start with the same five bytes, "other", so they form
        // the one group and give two lines; b.txt in the subfolder is not searched.
        Assert.Equal(2, Run(model, "file [ maxReadSize: 5B, " + folder + " ]").Count(line => line.StartsWith("  #")));
    }

    [Fact]
    public void UnknownLinesAreReportedAndNothingRuns()
    {
        var model = new LicenseStore();
        var log = new List<string>();
        // Three lines are given: the first is valid, "remove" is an unknown command and "bogus" an
        // unknown option, so the two messages come in that order.
        Assert.False(model.RunCommands("file [ " + folder + " ]\nremove [ everything ]\nfile [ bogus ]", false, log.Add));
        Assert.Equal(2, log.Count);
        Assert.Contains("unknown command", log[0]);
        Assert.Contains("unknown option", log[1]);

        log.Clear();
        // A parallel-search count of zero draws exactly one message.
        model.ValidateCommands("file [ maxParallelSearch:0, " + folder + " ]", log.Add);
        Assert.Single(log);
    }

    [Fact]
    public void ADisposedConsoleLeavesTheQueuedLinesToTheNextOne()
    {
        // A disposed console lets go of the model, so the next one the main window makes gets the queued lines.
        var model = new LicenseStore();
        new ConfigForm(model).Dispose();
        using (var console = new ConfigForm(model))
        {
            model.RequestCommands(new[] { "file [ " + folder + " ]" });
            // The queued line shows up in the input box of the console that is still alive, not in
            // the disposed one.
            Assert.Equal(new[] { "file [ " + folder + " ]" }, UpdateTests.Field<TextBox>(console, "inputTextBox").Lines);
        }
    }
}
