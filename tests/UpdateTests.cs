using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

/// <summary>
/// The update stand-in (stubs/UpdateServer) for the tests: a free loopback port is chosen and the
/// program pointed at it (DuplicateSearcher_UpdateUrl) before any test runs, because UpdateChecker
/// reads the setting once; the server itself runs in this process from its own assembly.
/// </summary>
internal static class UpdateServerHost
{
    public static readonly string Folder = Path.Combine(Path.GetTempPath(), "updatetests-" + Guid.NewGuid().ToString("N"));

    public static int Port;

    private static Thread thread;

    [ModuleInitializer]
    internal static void ChoosePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Environment.SetEnvironmentVariable("DuplicateSearcher_UpdateUrl", "http://127.0.0.1:" + Port + "/");
        // The test host ends without cleaning up, so folders that earlier runs left are removed here.
        foreach (string old in Directory.GetDirectories(Path.GetTempPath(), "updatetests-*")
                                        .Where(d => Directory.GetLastWriteTimeUtc(d) < DateTime.UtcNow.AddHours(-1)))
        {
            try
            {
                Directory.Delete(old, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>Starts the server once; the folder is emptied for each test.</summary>
    public static void Reset()
    {
        if (Directory.Exists(Folder))
            Directory.Delete(Folder, true);
        Directory.CreateDirectory(Folder);
        if (thread != null)
            return;
        MethodInfo main = Assembly.Load(new AssemblyName("UpdateServer")).GetType("Program")
                                  .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
        thread = new Thread(() => main.Invoke(null, new object[] { new[] { Port.ToString(), Folder } })) { IsBackground = true };
        thread.Start();
        for (int i = 0; i < 100; i++)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, Port);
                    return;
                }
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        throw new InvalidOperationException("the update server stand-in did not start");
    }

    public static string Put(string relativePath, string text)
    {
        string path = Path.Combine(Folder, relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        return path;
    }
}

[CollectionDefinition("UpdateServer", DisableParallelization = true)]
public class UpdateServerCollection
{
}

[Collection("UpdateServer")]
public class UpdateTests
{
    // The program's own version is 1.0.0.0 (the assembly's), so 1.0.x.0 releases are newer.
    private static readonly Version Current = typeof(UpdateChecker).Assembly.GetName().Version;

    public UpdateTests()
    {
        UpdateServerHost.Reset();
    }

    // ---- the interactive update check --------------------------------------------------------

    [Fact]
    public void CheckFindsTheNewestReleaseAboveThisVersionWithItsNotes()
    {
        UpdateServerHost.Put("versions/1.0.9.0/setup.exe", "old");
        UpdateServerHost.Put("versions/1.0.9.0/notes.txt", "notes of nine");
        UpdateServerHost.Put("versions/1.0.10.0/setup.exe", "new");
        UpdateServerHost.Put("versions/1.0.10.0/notes.txt", "notes of ten");
        UpdateServerHost.Put("versions/0.9.0.0/notes.txt", "too old");

        UpdateChecker checker = Check(new object());

        Assert.Equal(new Version(1, 0, 10, 0), checker.AvailableVersion);
        Assert.Equal("1.0.10.0", checker.AvailableVersionTag);
        Assert.Contains("notes of ten", checker.ReleaseNotes);
        Assert.Contains("notes of nine", checker.ReleaseNotes);
        Assert.DoesNotContain("too old", checker.ReleaseNotes);
    }

    [Fact]
    public void CheckFindsNothingWhenNoReleaseIsNewer()
    {
        UpdateServerHost.Put("versions/" + Current + "/notes.txt", "this one");
        UpdateServerHost.Put("versions/0.5.0.0/notes.txt", "older");

        UpdateChecker checker = Check(new object());

        Assert.Null(checker.AvailableVersion);
    }

    [Fact]
    public void VersionsCompareByNumberNotByText()
    {
        Assert.True(MiscExtensions.ParseVersion("1.0.10.0") > MiscExtensions.ParseVersion("1.0.9.0"));
        Assert.Equal("1.0.10", MiscExtensions.ToShortString(new Version(1, 0, 10, 0)));
        Assert.Equal("1.2", MiscExtensions.ToShortString(new Version(1, 2, 0, 0)));
        // The 0.0 that unparsable text gives has undefined build and revision parts.
        Assert.Equal("0.0", MiscExtensions.ToShortString(MiscExtensions.ParseVersion("")));
    }

    [Fact]
    public void SkippedVersionIsLeftOutOfAnAutomaticCheckButOfferedToTheUser()
    {
        // The update dialog keeps the version as the list wrote it ("1.0.7.1", see the Help menu test);
        // the check compares it with the version's short form, which keeps four parts only when the
        // last one is not 0.
        UpdateServerHost.Put("versions/1.0.7.1/notes.txt", "seven");
        SearchSettings settings = SearchSettings.Instance;
        string before = settings.LanguageName;
        settings.LanguageName = "1.0.7.1";
        try
        {
            Assert.Null(Check(null).AvailableVersion);
            Assert.Equal(new Version(1, 0, 7, 1), Check(new object()).AvailableVersion);
        }
        finally
        {
            settings.LanguageName = before;
        }
    }

    /// <summary>Help > Check for updates in the running program: the update dialog with the notes, then "no newer version".</summary>
    [Fact]
    public void HelpCheckForUpdatesShowsTheUpdateDialogAndTellsWhenThereIsNoNewerVersion()
    {
        UpdateServerHost.Put("versions/1.0.3.1/setup.exe", "installer");
        UpdateServerHost.Put("versions/1.0.3.1/notes.txt", "fixed the frobnicator");
        UpdateServerHost.Put("versions/" + Current + "/notes.txt", "this version");
        string notes = null, header = null, noNewer = null, skipped = null;
        bool yesEnabled = true;

        RunMainWindow(form =>
        {
            ClickCommand(form, "Help.CheckUpdates");
            Form dialog = WaitForForm(form, f => f is LicenseDialog, "the update dialog");
            form.Invoke((Action)(() =>
            {
                notes = Field<RichTextBox>(dialog, "notesRichTextBox").Text;
                header = Field<Label>(dialog, "headerLabel").Text;
                yesEnabled = Field<Button>(dialog, "yesButton").Enabled;
                // "Skip this version" is kept in the LanguageName setting; unchecking clears it again.
                CheckBox skip = Field<CheckBox>(dialog, "skipVersionCheckBox");
                skip.Checked = true;
                skipped = SearchSettings.Instance.LanguageName;
                skip.Checked = false;
                dialog.DialogResult = DialogResult.Cancel;
            }));
            WaitUntil(() => !(bool)form.Invoke((Func<bool>)(() => Application.OpenForms.OfType<LicenseDialog>().Any())), "the update dialog to close");

            // An empty list is no answer at all; a list whose newest entry is this version is "no newer version".
            Directory.Delete(Path.Combine(UpdateServerHost.Folder, "versions", "1.0.3.1"), true);
            ClickCommand(form, "Help.CheckUpdates");
            Form box = WaitForForm(form, IsMessageBox, "the no-newer-version message");
            form.Invoke((Action)(() =>
            {
                noNewer = MessageBoxText(box);
                box.DialogResult = DialogResult.OK;
            }));
            // Mono clears Modal when the box's modal loop has ended; closing the main window inside
            // that loop would leave the program's own loop waiting.
            WaitUntil(() => !box.Modal, "the message's modal loop to end");
        });

        Assert.Contains("fixed the frobnicator", notes);
        Assert.Contains("1.0.3.1", header);
        Assert.Equal("1.0.3.1", skipped);
        // Install is offered only within the same major.minor of a version above 1.x (LicenseDialog).
        Assert.False(yesEnabled);
        Assert.StartsWith("No newer version", noNewer);
    }

    // ---- update download and verification ----------------------------------------------------

    [Fact]
    public void ManifestDownloadsTheDataFilesItLists()
    {
        string name = "updatetest-" + Guid.NewGuid().ToString("N") + ".dat";
        UpdateServerHost.Put("data/" + name, "data file content");
        string target = Path.Combine(FilePath.ToText(SearchSettings.DataFolder), name);
        try
        {
            var checker = new UpdateChecker();
            OnContext(checker.StartRequestUpdateInfo);
            WaitUntil(() => File.Exists(target) && new FileInfo(target).Length == 17, "the data file");
            Assert.Equal("data file content", File.ReadAllText(target));
            Assert.Contains(checker.Manifest.Files, f => f.FileName == name && f.Kind == UpdateFile.FileKind.Data);
        }
        finally
        {
            File.Delete(target);
        }
    }

    [Fact]
    public void DownloadWithWrongSizeOrSha1IsRefusedAndNotSaved()
    {
        string content = "package bytes";
        UpdateServerHost.Put("data/pack.bin", content);
        string sha1 = Sha1(Encoding.UTF8.GetBytes(content));
        string target = Path.Combine(Path.GetTempPath(), "updatetests-dl-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(target);
        try
        {
            Assert.Null(Download(Entry("pack.bin", content.Length + 1, sha1), target));
            // The server hands out the file for an empty SHA-1; its bytes do not match, so it is refused.
            Assert.Null(Download(Entry("pack.bin", content.Length, ""), target));
            Assert.Empty(Directory.GetFiles(target));

            // A target folder that does not exist yet is created.
            string folder = Path.Combine(target, "new");
            string saved = Download(Entry("pack.bin", content.Length, sha1.ToLowerInvariant()), folder);
            Assert.Equal(Path.Combine(folder, "pack.bin"), saved);
            Assert.Equal(content, File.ReadAllText(saved));

            // A package download that fails is reported to the caller as not saved.
            bool? downloaded = null;
            var reported = new ManualResetEventSlim();
            OnContext(() => new UpdateChecker().DownloadUpdate(result => { downloaded = result; reported.Set(); }));
            Assert.True(reported.Wait(TimeSpan.FromSeconds(30)), "the download was never reported");
            Assert.False(downloaded);
        }
        finally
        {
            Directory.Delete(target, true);
        }
    }

    [Fact]
    public void CleanupAtStartLeavesTheProgramFolderAndTheDataFolderAlone()
    {
        string root = FilePath.ToText(FileLocator.RootDirectory);
        string[] rootBefore = Directory.GetFileSystemEntries(root).OrderBy(p => p).ToArray();
        string data = FilePath.ToText(SearchSettings.DataFolder);
        Directory.CreateDirectory(data);
        string[] dataBefore = Directory.GetFileSystemEntries(data).OrderBy(p => p).ToArray();
        string download = FilePath.ToText(FilePath.GetTempDirectory().Combine(ResourceLookup.GetString(176)));
        Directory.CreateDirectory(download);

        UpdateChecker.CleanupTemporaryFiles();
        UpdateChecker.RemoveOldUpdateFolders();

        Assert.False(Directory.Exists(download));
        Assert.Equal(rootBefore, Directory.GetFileSystemEntries(root).OrderBy(p => p).ToArray());
        Assert.Equal(dataBefore, Directory.GetFileSystemEntries(data).OrderBy(p => p).ToArray());
    }

    // ---- the error report --------------------------------------------------------------------

    [Fact]
    public void ErrorReportReachesTheServerAndItsReplyComesBack()
    {
        Assert.Equal("Report received, thank you.", UpdateChecker.SendErrorReport("direct report text"));
        string report = File.ReadAllText(Directory.GetFiles(Path.Combine(UpdateServerHost.Folder, "reports")).Single());
        Assert.Contains("direct report text", report);
    }

    /// <summary>The crash handler: the question, Yes, the report stored by the server, its reply shown.</summary>
    [Fact]
    public void CrashHandlerOffersTheReportAndYesSendsIt()
    {
        MethodInfo handler = typeof(Program).GetMethod("SendExceptionReport", BindingFlags.Static | BindingFlags.NonPublic);
        var boxes = new System.Collections.Generic.List<string>();
        var thread = new Thread(() =>
        {
            using (new System.Threading.Timer(_ => AnswerMessageBox(boxes), null, 500, 200))
                handler.Invoke(null, new object[] { new InvalidOperationException("crash for the report test"), "crash handler test", true });
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        Assert.True(thread.Join(TimeSpan.FromMinutes(1)));

        Assert.Equal(2, boxes.Count);
        Assert.Equal("Report received, thank you.", boxes[1]);
        // The report's body is built from hidden format strings (tokens here, which drop the exception
        // text); the extra information the handler is given comes last.
        string report = File.ReadAllText(Directory.GetFiles(Path.Combine(UpdateServerHost.Folder, "reports")).Single());
        Assert.Contains(ResourceLookup.GetString(82) + "crash handler test", report);
    }

    // ---- activation text and the licence -----------------------------------------------------

    [Fact]
    public void ActivationTextIsAcceptedOnlyWhenItsChecksumPasses()
    {
        var payload = new byte[300];
        new Random(7).NextBytes(payload);
        byte[] good = ActivationData(payload);
        byte[] bad = (byte[])good.Clone();
        bad[10] ^= 1;

        using (var form = new UpdateForm())
        {
            TextBox text = Field<TextBox>(form, "textBox");
            Button activate = Field<Button>(form, "buttonActivate");

            text.Text = Convert.ToBase64String(good) + "\t\n";
            Assert.True(activate.Enabled);
            Assert.Equal(good, Field<byte[]>(form, "patchFile"));

            text.Text = Convert.ToBase64String(bad) + "\t\n";
            Assert.False(activate.Enabled);
            Assert.Null(Field<byte[]>(form, "patchFile"));
        }
    }

    [Fact]
    public void LicenceStaysRefusedAndNoKeyIsHandedOut()
    {
        string name = "license-" + Guid.NewGuid().ToString("N") + ResourceLookup.GetString(1468);
        UpdateServerHost.Put("data/" + name, "key");
        var checker = new UpdateChecker();
        OnContext(() => checker.RequestKeyList(string.Empty));
        OnContext(checker.StartRequestUpdateInfo);
        WaitUntil(() => checker.Manifest != null, "the manifest");

        Assert.DoesNotContain(checker.Manifest.Files, f => f.FileName == name);
        Assert.False(File.Exists(Path.Combine(FilePath.ToText(SearchSettings.DataFolder), name)));
        Assert.Empty(checker.GetActiveKeys());
        Assert.Null(LicenseStore.GetCurrent());
        Assert.False(UpdateChecker.CheckLicense());
    }

    // ---- helpers -----------------------------------------------------------------------------

    /// <summary>Runs the interactive request (state null = automatic check) and waits for its reply.</summary>
    private static UpdateChecker Check(object state)
    {
        var checker = new UpdateChecker();
        var done = new ManualResetEventSlim();
        OnContext(() => checker.SendRequestInBackground(state, string.Empty, s => done.Set()));
        Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
        return checker;
    }

    /// <summary>BackgroundTasks.RunLogged wants a synchronization context on the calling thread.</summary>
    private static void OnContext(Action action)
    {
        SynchronizationContext old = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
        try
        {
            action();
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(old);
        }
    }

    private static void WaitUntil(Func<bool> condition, string what)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(30);
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < end, "timed out waiting for " + what);
            Thread.Sleep(100);
        }
    }

    private static UpdateFile Entry(string fileName, long size, string sha1)
    {
        return UpdateFile.FromXml(new XElement("file", new XAttribute("fileName", fileName), new XAttribute("size", size),
                                               new XAttribute("sha1", sha1), new XAttribute("kind", "Data")));
    }

    private static string Download(UpdateFile file, string folder)
    {
        MethodInfo method = typeof(UpdateChecker).GetMethod("DownloadAndSaveUpdateFileAsync", BindingFlags.Instance | BindingFlags.NonPublic);
        return ((Task<string>)method.Invoke(new UpdateChecker(), new object[] { file, FilePath.FromText(folder) })).Result;
    }

    private static string Sha1(byte[] data)
    {
        using (SHA1 sha1 = SHA1.Create())
            return BitConverter.ToString(sha1.ComputeHash(data)).Replace("-", string.Empty);
    }

    /// <summary>Payload, then the checksum UpdateForm computes (MD5 as a Guid's hash code), then 5.</summary>
    private static byte[] ActivationData(byte[] payload)
    {
        int hash = new Guid(MD5.Create().ComputeHash(payload)).GetHashCode();
        return payload.Concat(BitConverter.GetBytes(hash)).Concat(BitConverter.GetBytes(5)).ToArray();
    }

    internal static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

    private static bool IsMessageBox(Form form) => form.GetType().Name == "MessageBoxForm";

    private static string MessageBoxText(Form box) => Field<string>(box, "msgbox_text");

    /// <summary>Answers the crash handler's boxes: Yes to the question, OK to the reply; records their texts.</summary>
    private static void AnswerMessageBox(System.Collections.Generic.List<string> boxes)
    {
        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => IsMessageBox(f) && f.IsHandleCreated && f.Visible);
        if (box == null)
            return;
        try
        {
            box.Invoke((Action)(() =>
            {
                if (!box.Visible || box.DialogResult != DialogResult.None)
                    return;
                boxes.Add(MessageBoxText(box));
                box.DialogResult = boxes.Count == 1 ? DialogResult.Yes : DialogResult.OK;
            }));
        }
        catch (Exception)
        {
            // The box closed meanwhile.
        }
    }

    /// <summary>Starts the program as its users do, runs the steps once the main window shows, then closes it.</summary>
    internal static void RunMainWindow(Action<FormStyler> steps)
    {
        int exitCode = -99;
        Exception failure = null;
        var program = new Thread(() => exitCode = Program.Run(new string[0]));
        program.SetApartmentState(ApartmentState.STA);
        program.Start();
        try
        {
            WaitUntil(() => FormStyler.Instance != null && FormStyler.Instance.IsHandleCreated, "the main window");
            steps(FormStyler.Instance);
        }
        catch (Exception e)
        {
            failure = e;
        }
        FormStyler form = FormStyler.Instance;
        form?.BeginInvoke((Action)(() =>
        {
            // A dialog the steps left open (after a failure) is cancelled first.
            foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form && f.Modal).ToArray())
                open.DialogResult = DialogResult.Cancel;
            form.Close();
        }));
        bool ended = program.Join(TimeSpan.FromMinutes(1));
        if (failure != null)
            throw new Exception("main window steps failed", failure);
        Assert.True(ended, "the program did not end after its main window was closed: instance " + (FormStyler.Instance == null ? "null" : "set") + ", disposed " + form?.IsDisposed + ", open: " + string.Join(",", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + (f.Visible ? "+" : "-"))));
        Assert.Equal(0, exitCode);
    }

    private static void ClickCommand(FormStyler form, string tag)
    {
        form.Invoke((Action)(() => Field<System.Collections.Generic.Dictionary<string, ToolStripMenuItem>>(form, "commands")[tag].PerformClick()));
    }

    private static Form WaitForForm(FormStyler form, Func<Form, bool> match, string what)
    {
        Form found = null;
        WaitUntil(() => (found = (Form)form.Invoke((Func<Form>)(() => Application.OpenForms.Cast<Form>()
                                                                                  .FirstOrDefault(f => match(f) && f.Visible)))) != null, what);
        return found;
    }
}
