using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// The main window's Profiles, Tools and Options menus and its index files: scan profiles,
/// external tools, saving and loading an index, hotkeys and the language texts of the menus.
/// </summary>
internal sealed partial class FormStyler : ILocalizable
{
    /// <summary>The key prefix of the hotkeys kept in <see cref="SearchSettings.labels"/>.</summary>
    private const string HotkeyLabelPrefix = "Hotkey:";

    private ToolStripMenuItem profilesMenu;
    private ToolStripMenuItem toolsMenu;
    private ToolConfigStore toolStore;

    /// <summary>The profiles, the current one checked, then the profile commands.</summary>
    private void BuildProfilesMenu()
    {
        if (!commands.ContainsKey("Profiles.New"))
        {
            profilesMenu.DropDownItems.Add(new ToolStripSeparator());
            AddCommand(profilesMenu, "Profiles.New", "New profile...", NewProfile);
            AddCommand(profilesMenu, "Profiles.Edit", "Edit profile options...", EditProfile);
        }
        while (!(profilesMenu.DropDownItems[0] is ToolStripSeparator))
            profilesMenu.DropDownItems.RemoveAt(0);
        ScanSettings settings = SearchSettings.Instance.ScanProfile;
        int position = 0;
        foreach (ScanProfile profile in settings.Profiles.SortedProfilesWithDefault())
        {
            var item = new ToolStripMenuItem(profile.Name) { Checked = profile == settings.Profile };
            item.Click += (s, e) => SelectProfile(profile);
            profilesMenu.DropDownItems.Insert(position++, item);
        }
    }

    /// <summary>Makes the profile the one the next scan uses; the folder list shows its folders.</summary>
    private void SelectProfile(ScanProfile profile)
    {
        SearchSettings.Instance.ScanProfile.Profile = profile;
        folderList.Items.Clear();
        folderList.Items.AddRange(profile.IncludePaths);
    }

    /// <summary>A copy of the current profile under a new name; the registry's rules on names decide whether it is added.</summary>
    private void NewProfile()
    {
        string name;
        using (var dialog = new NameEntryDialog())
        {
            if (dialog.ShowDialog(this) != DialogResult.OK)
                return;
            name = dialog.EnteredName.Trim();
        }
        ScanSettings settings = SearchSettings.Instance.ScanProfile;
        settings.IncludePaths = folderList.Items.Cast<string>().ToArray();
        settings.Profiles.AddProfile(settings.Profile.WithName(name));
        SelectProfile(settings.Profiles.FindProfileOrDefault(name));
    }

    private void EditProfile()
    {
        ScanProfile profile = SearchSettings.Instance.ScanProfile.Profile;
        using (var form = new Form { Text = profile.Name, ClientSize = new Size(420, 520), StartPosition = FormStartPosition.CenterParent })
        {
            var close = new Button { Text = "Close", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            form.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = profile });
            form.Controls.Add(close);
            form.AcceptButton = form.CancelButton = close;
            ApplyFont(form);
            form.ShowDialog(this);
        }
        SelectProfile(profile);
    }

    /// <summary>The tools of the config file, then the tool commands.</summary>
    private void BuildToolsMenu()
    {
        if (toolStore == null)
        {
            toolStore = new ToolConfigStore();
            toolStore.Load();
            toolsMenu.DropDownItems.Add(new ToolStripSeparator());
            AddCommand(toolsMenu, "Tools.Edit", "Edit tools...", EditTools);
            AddCommand(toolsMenu, "Tools.Controller", "Controller...", ShowConsole);
        }
        while (!(toolsMenu.DropDownItems[0] is ToolStripSeparator))
            toolsMenu.DropDownItems.RemoveAt(0);
        int position = 0;
        foreach (ToolEntry tool in toolStore.Tools)
        {
            var item = new ToolStripMenuItem(tool.Caption);
            item.Click += (s, e) => RunCommand(() => RunTool(tool));
            toolsMenu.DropDownItems.Insert(position++, item);
        }
    }

    /// <summary>
    /// Runs the tool on the selected file: "{0}" in its arguments stands for the quoted path, which
    /// is appended when the arguments have no "{0}".
    /// </summary>
    private void RunTool(ToolEntry tool)
    {
        IFileEntry file = ActiveView.SelectedFile;
        if (file == null)
        {
            ShowMessage("No file is selected.");
            return;
        }
        string path = "\"" + FilePath.ToText(file.Path) + "\"";
        string arguments = tool.Arguments.Contains("{0}") ? tool.Arguments.Replace("{0}", path) : (tool.Arguments + " " + path).Trim();
        var start = new ProcessStartInfo(tool.Path, arguments) { UseShellExecute = false };
        Process.Start(start)?.Dispose();
    }

    /// <summary>Edits the tool list in a grid; OK saves it to the config file.</summary>
    private void EditTools()
    {
        using (var form = new Form { Text = "Tools", ClientSize = new Size(700, 300), StartPosition = FormStartPosition.CenterParent })
        {
            var grid = new DataGridView { Dock = DockStyle.Fill, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            grid.Columns.Add("Caption", "Caption");
            grid.Columns.Add("Path", "Path");
            grid.Columns.Add("Arguments", "Arguments");
            grid.Columns.Add(new DataGridViewComboBoxColumn { HeaderText = "Run mode", DataSource = Enum.GetNames(typeof(ToolRunMode)) });
            foreach (ToolEntry tool in toolStore.Tools)
                grid.Rows.Add(tool.Caption, tool.Path, tool.Arguments, tool.RunMode.ToString());
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            form.Controls.Add(grid);
            form.Controls.Add(ok);
            form.AcceptButton = ok;
            ApplyFont(form);
            if (form.ShowDialog(this) != DialogResult.OK)
                return;
            grid.EndEdit();
            toolStore.Tools = grid.Rows.Cast<DataGridViewRow>().Where(row => !row.IsNewRow).Select(row =>
            {
                Enum.TryParse(row.Cells[3].Value as string, out ToolRunMode mode);
                return new ToolEntry(row.Cells[0].Value as string, row.Cells[1].Value as string, row.Cells[2].Value as string, mode);
            }).ToList();
        }
        // Save writes into the data folder without creating it; before the first settings save it may not exist yet.
        Directory.CreateDirectory(FilePath.ToText(SearchSettings.DataFolder));
        toolStore.Save();
        BuildToolsMenu();
    }

    private void SaveIndex()
    {
        using (var dialog = new SaveFileDialog())
        {
            if (dialog.ShowDialog(this) == DialogResult.OK)
                IndexFileSerializer.SaveIndex(dialog.FileName, Groups);
        }
    }

    /// <summary>
    /// Shows the groups of an index file. A file that is not an index makes LoadIndex throw, and
    /// RunCommand shows its message; a null index (newer than the program) leaves the list as it is.
    /// </summary>
    private void LoadIndex()
    {
        using (var dialog = new OpenFileDialog())
        {
            if (dialog.ShowDialog(this) != DialogResult.OK)
                return;
            FileIndex index = IndexFileSerializer.LoadIndex(dialog.FileName, Reporter);
            if (index != null)
                ShowGroups(index);
        }
    }

    /// <summary>The commands and their keys in the hotkey picker; OK gives the menu items the assigned keys.</summary>
    private void EditHotkeys()
    {
        List<KeyCommand> list = commands.Select(pair => new KeyCommand(pair.Key, pair.Value.ShortcutKeys, pair.Value.Text)).ToList();
        using (var picker = new HotkeyPickerForm(list))
        {
            if (picker.ShowDialog(this) != DialogResult.OK)
                return;
        }
        foreach (KeyCommand command in list)
            commands[command.CommandTag].ShortcutKeys = command.DefaultKeys;
    }

    /// <summary>
    /// Runs the command whose hotkey was pressed. Mono's menus only react to a key that an item had
    /// before it was added to its menu, so the window looks the keys up itself.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        ToolStripMenuItem item = commands.Values.FirstOrDefault(command => command.ShortcutKeys == keyData && command.Enabled);
        if (item == null)
            return base.ProcessCmdKey(ref msg, keyData);
        item.PerformClick();
        return true;
    }

    /// <summary>The keys kept in the settings' labels, "Hotkey:" plus the command tag.</summary>
    private void LoadHotkeys()
    {
        foreach (KeyValuePair<string, ToolStripMenuItem> pair in commands)
        {
            if (SearchSettings.Instance.labels.TryGetValue(HotkeyLabelPrefix + pair.Key, out string text) && Enum.TryParse(text, out Keys keys))
                pair.Value.ShortcutKeys = keys;
        }
    }

    private void SaveHotkeys()
    {
        Dictionary<string, string> labels = SearchSettings.Instance.labels;
        foreach (string key in labels.Keys.Where(key => key.StartsWith(HotkeyLabelPrefix, StringComparison.Ordinal)).ToList())
            labels.Remove(key);
        foreach (KeyValuePair<string, ToolStripMenuItem> pair in commands.Where(pair => pair.Value.ShortcutKeys != Keys.None))
            labels[HotkeyLabelPrefix + pair.Key] = pair.Value.ShortcutKeys.ToString();
    }

    /// <summary>Writes a language template with the texts of the main window and of every localizable window.</summary>
    private void ExportLanguage()
    {
        string path;
        using (var dialog = new SaveFileDialog { FileName = Localizer.LanguageCode + Localizer.DictionaryFileExtension })
        {
            if (dialog.ShowDialog(this) != DialogResult.OK)
                return;
            path = dialog.FileName;
        }
        var forms = new List<Form>();
        try
        {
            forms.Add(new NameEntryDialog());
            forms.Add(new FileChoiceDialog(null));
            forms.Add(new HotkeyPickerForm(null));
            forms.Add(new LogViewerForm());
            forms.Add(new UpdateForm());
            forms.Add(new LicenseDialog());
            forms.Add(new ConfigForm(null));
            Localizer.ExportTemplate(path, new ILocalizable[] { this }.Concat(forms.Cast<ILocalizable>()));
        }
        finally
        {
            foreach (Form form in forms)
                form.Dispose();
        }
    }

    /// <summary>The menu commands' texts, keyed by their tags.</summary>
    public void ApplyTranslations(Dictionary<string, string> texts)
    {
        foreach (ToolStripMenuItem item in commands.Values)
        {
            string text = Localizer.GetText(texts, item.Tag as string, null, null);
            if (StringExtensions.HasValue(text))
                item.Text = text;
        }
    }

    public void ExportTranslations(StringTableLogWriter writer)
    {
        foreach (ToolStripMenuItem item in commands.Values)
            writer.WriteEntry(item.Tag as string, item.Text);
    }
}
