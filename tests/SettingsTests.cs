/*
 * Exercises saving and loading settings, the saved index, the name entry dialog and the hotkey
 * picker by calling the program's classes directly. Private fields and methods are reached through
 * reflection. The settings test writes the real settings file, so it keeps the old bytes and
 * restores or deletes the file in finally. The dialog tests set control text and invoke protected
 * handlers such as OnKeyDown and OnClick to simulate input without showing a window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

/// <summary>Settings, index files, profile names and hotkeys through the program's own classes.</summary>
public class SettingsTests : IDisposable
{
    private readonly string root = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"));

    public SettingsTests() => Directory.CreateDirectory(root);

    public void Dispose() => Directory.Delete(root, true);

    /// <summary>
    /// A wrong name makes GetField return null, and the call then throws.
    /// </summary>
    private static T Field<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

    /// <summary>
    /// The overload is chosen by the arguments' runtime types, so a KeyEventArgs argument finds
    /// OnKeyDown(KeyEventArgs).
    /// </summary>
    private static void Invoke(object owner, string method, params object[] args) =>
        owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(owner, args);

    [Fact]
    public void SavedSettingsLoadBackWithTheHotkeysKeptInTheirLabels()
    {
        // As Program.Main_impl does, the data folder is read before the settings file's path.
        Assert.NotNull(FilePath.ToText(SearchSettings.DataFolder));
        string file = SearchSettings.SettingsFilePath();
        // Null when no settings file existed, which tells the finally block to delete the file
        // instead of restoring it.
        byte[] before = File.Exists(file) ? File.ReadAllBytes(file) : null;
        var loaded = new SearchSettings();
        try
        {
            var saved = new SearchSettings { HistoryLimit = 42, ConfirmOnExit = false };
            // Flag formatting turns Control | S into "S, Control", the text the loaded label is
            // checked against.
            saved.labels["Hotkey:File.SaveIndex"] = (Keys.Control | Keys.S).ToString();
            saved.Save();
            // Load is private, so it is called by reflection on a fresh instance to read what Save
            // wrote.
            Invoke(loaded, "Load");
        }
        finally
        {
            // The settings file is the user's; the program's next start finds it as it was.
            if (before != null)
                File.WriteAllBytes(file, before);
            else
                File.Delete(file);
        }

        Assert.Equal(42, loaded.HistoryLimit);
        Assert.False(loaded.ConfirmOnExit);
        Assert.Equal("S, Control", loaded.labels["Hotkey:File.SaveIndex"]);
    }

    [Fact]
    public void SavedIndexHoldsTheScannedFilesAndAFileThatIsNoIndexIsRefused()
    {
        File.WriteAllText(Path.Combine(root, "a.txt"), "same text");
        File.WriteAllText(Path.Combine(root, "b.txt"), "same text");
        var profile = new ScanProfile("index") { IncludePaths = new[] { root } };
        FileIndex groups = new ScanEngine(new ScanSettings { Profile = profile }, new StatusReporter()).Run();
        string index = Path.Combine(root, "groups.idx");

        IndexFileSerializer.SaveIndex(index, groups);

        string xml;
        // The index is GZip-compressed XML; the scanned folder is stored as a full path and the
        // files by bare name, each in an n attribute.
        using (var reader = new StreamReader(new GZipStream(File.OpenRead(index), CompressionMode.Decompress)))
            xml = reader.ReadToEnd();
        Assert.Contains("n=\"" + root + "\"", xml);
        Assert.Contains("n=\"a.txt\"", xml);
        Assert.Contains("n=\"b.txt\"", xml);
        string notAnIndex = Path.Combine(root, "a.txt");
        // a.txt holds plain text, so loading it as an index must throw.
        Assert.ThrowsAny<Exception>(() => IndexFileSerializer.LoadIndex(notAnIndex, new StatusReporter()));
    }

    /// <summary>
    /// Spaces around the name, digits, parentheses, punctuation and accented letters pass;
    /// all-blank text and the euro sign are refused.
    /// </summary>
    [Theory]
    [InlineData("Photos", true)]
    [InlineData("  Photos 2024 (raw)!  ", true)]
    [InlineData("Fotos für Oma", true)]
    [InlineData("   ", false)]
    [InlineData("Euro €", false)]
    public void ProfileNameIsAcceptedOnlyByTheDialogsOwnRules(string name, bool accepted)
    {
        using (var dialog = new NameEntryDialog())
        {
            // The dialog opens with an empty name, which OK must not take.
            Assert.False(Field<Button>(dialog, "okButton").Enabled);
            Field<TextBox>(dialog, "nameTextBox").Text = "x";
            // Going through "x" first means each case is judged as a change from a non-empty name,
            // not only from the empty start.
            Field<TextBox>(dialog, "nameTextBox").Text = name;

            Assert.Equal(accepted, Field<Button>(dialog, "okButton").Enabled);
        }
    }

    [Fact]
    public void AssigningATakenHotkeyTakesItFromTheOtherCommand()
    {
        // SaveIndex has Ctrl+S as its default, LoadIndex has no key, and MarkAll holds Ctrl+M only
        // as its customised CurrentKeys.
        var list = new List<KeyCommand>
        {
            new KeyCommand("File.SaveIndex", Keys.Control | Keys.S, "Save index..."),
            new KeyCommand("File.LoadIndex", Keys.None, "Load index..."),
            new KeyCommand("Edit.MarkAll", Keys.None, "Mark all but the first file") { CurrentKeys = Keys.Control | Keys.M },
        };
        using (var picker = new HotkeyPickerForm(list))
        {
            // Every typed word starts a word of the caption, whatever its case.
            Field<TextBox>(picker, "findTextBox").Text = "ma fi";
            // For "ma fi", "Mark" and "first" begin words of MarkAll's caption, while neither
            // index caption has a word starting with "ma".
            Assert.Equal(new object[] { list[2] }, Field<ListBox>(picker, "typeList").Items.Cast<object>());
            // Clearing the filter brings all commands back so that they can be selected.
            Field<TextBox>(picker, "findTextBox").Text = string.Empty;

            Field<ListBox>(picker, "typeList").SelectedItem = list[1];
            Invoke(Field<TextBox>(picker, "newHotkey"), "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.S));
            // Typing Ctrl+S shows which command holds that key before it is assigned.
            Assert.Equal("Save index...", Field<TextBox>(picker, "oldHotkeys").Text);
            Invoke(Field<Button>(picker, "assignButton"), "OnClick", EventArgs.Empty);

            // A customised key is taken from its command too.
            Field<ListBox>(picker, "typeList").SelectedItem = list[0];
            Invoke(Field<TextBox>(picker, "newHotkey"), "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.M));
            Invoke(Field<Button>(picker, "assignButton"), "OnClick", EventArgs.Empty);
        }

        // After both swaps, LoadIndex has Ctrl+S, SaveIndex has Ctrl+M in DefaultKeys, and
        // MarkAll's customised key is cleared to None.
        Assert.Equal(Keys.Control | Keys.M, list.Single(command => command.CommandTag == "File.SaveIndex").DefaultKeys);
        Assert.Equal(Keys.Control | Keys.S, list.Single(command => command.CommandTag == "File.LoadIndex").DefaultKeys);
        Assert.Equal(Keys.None, list.Single(command => command.CommandTag == "Edit.MarkAll").CurrentKeys);
    }
}
