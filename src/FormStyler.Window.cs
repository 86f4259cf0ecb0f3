/*
 * Builds the main window and runs its menus. The constructor lays out the folder list, the results
 * view, the status label and the menus, then restores the window, the font size, the folders and
 * the hotkeys from the settings. Each menu command is kept in `commands` by its tag and runs
 * through `RunCommand`, which logs any exception and shows it to the user. The folder list and the
 * scan profile's include paths are kept in step on every change. Closing the window stores the
 * folders and hotkeys before the settings are saved.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// The main window: the folders to scan, the results list, the status panel and the menus that
/// reach every job. The live window is <see cref="Instance"/>.
/// </summary>
internal sealed partial class FormStyler
{
    private readonly MenuStrip menu = new MenuStrip();
    private readonly ListBox folderList = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
    private readonly TextBox folderBox = new TextBox { Dock = DockStyle.Top };
    private readonly Button scanButton = new Button { Text = "Scan", Width = 90 };
    private readonly Button cancelButton = new Button { Text = "Cancel", Width = 90, Enabled = false };
    private readonly ResultsView results = new ResultsView();
    private readonly Label statusLabel = new Label { Dock = DockStyle.Bottom, Height = 40, AutoSize = false };
    private readonly Timer statusTimer = new Timer { Interval = 250 };
    /// <summary>
    /// Maps each command tag to its menu item; hotkey loading, saving and lookup and the
    /// translation of menu texts all walk this map, and a second command with the same tag replaces
    /// the first.
    /// </summary>
    private readonly Dictionary<string, ToolStripMenuItem> commands = new Dictionary<string, ToolStripMenuItem>();
    private readonly LicenseStore commandModel = new LicenseStore();
    private ConfigForm consoleForm;

    public FormStyler()
    {
        // Set first; `ApplyFont` compares dialogs against this window so that it never copies the
        // main window's font onto itself.
        Instance = this;
        Text = SearchSettings.AppTitle;
        ClientSize = new Size(900, 600);
        StatusPanel = new StatusView(statusLabel);

        var addButton = new Button { Text = "Add folder...", Width = 110 };
        var removeButton = new Button { Text = "Remove", Width = 90 };
        addButton.Click += (s, e) => AddFolder();
        removeButton.Click += (s, e) => RemoveFolder();
        scanButton.Click += (s, e) => StartScan();
        cancelButton.Click += (s, e) => CancelScan();
        var buttons = new FlowLayoutPanel { Dock = DockStyle.Right, Width = 120, FlowDirection = FlowDirection.TopDown };
        buttons.Controls.AddRange(new Control[] { addButton, removeButton, scanButton, cancelButton });
        var top = new Panel { Dock = DockStyle.Top, Height = 130 };
        top.Controls.Add(folderList);
        top.Controls.Add(folderBox);
        folderBox.KeyDown += (s, e) =>
        {
            if (e.KeyCode == Keys.Enter)
                AddFolder();
        };
        top.Controls.Add(buttons);

        // The order of adding matters for docking: the controls added later are laid out first at
        // the edges, so the menu ends up above the folder panel and the status label stays at the
        // foot.
        Controls.Add(results);
        Controls.Add(top);
        Controls.Add(statusLabel);
        Controls.Add(menu);
        MainMenuStrip = menu;
        // The menus must exist before `LoadHotkeys` looks up their tags, and `Localizer.ApplyTo`
        // comes last so that translated texts replace the default ones.
        BuildMenus();
        InitializeResults();

        // Every 250 ms the label shows the report of whatever reporter `StatusPanel` holds at that
        // moment, so a reporter swapped in for a new job is picked up without rewiring.
        statusTimer.Tick += (s, e) => statusLabel.Text = Reporter.GetReport();
        statusTimer.Start();

        var settings = SearchSettings.Instance;
        // Saved bounds are used only when remembering the window is on; the pattern match also
        // skips a missing value.
        if (settings.WindowBounds is Rectangle bounds && settings.RememberWindow)
        {
            StartPosition = FormStartPosition.Manual;
            Bounds = bounds;
        }
        if (settings.WindowState == FormWindowState.Maximized)
            WindowState = FormWindowState.Maximized;
        // A positive `WindowTheme` is taken as the results font size in points; for example, 12
        // gives a 12 pt font, which `GetResultsFontSize` later rounds back to 12.
        if (settings.WindowTheme > 0)
            results.Font = new Font(results.Font.FontFamily, settings.WindowTheme);
        // A profile without include paths starts with an empty list.
        folderList.Items.AddRange(settings.ScanProfile.IncludePaths ?? new string[0]);
        LoadHotkeys();
        Localizer.ApplyTo(this);
    }

    public static FormStyler Instance { get; private set; }

    public StatusView StatusPanel { get; }

    /// <summary>The reporter of the running job, shown in the status panel.</summary>
    public StatusReporter Reporter => StatusPanel.Reporter;

    public ResultsView ActiveView => results;

    public static void ApplyFont(Form form)
    {
        // Does nothing before the main window exists, after it has closed, or for the main window
        // itself.
        if (Instance != null && form != Instance)
            form.Font = Instance.Font;
    }

    public void ShowMessage(string message) => MessageBox.Show(this, message, Text);

    /// <summary>
    /// Returns the process's handle count.
    /// </summary>
    public int GetGdiObjectCount() => Process.GetCurrentProcess().HandleCount;

    /// <summary>The results list's font size, saved as the zoom level.</summary>
    public int GetResultsFontSize() => (int)Math.Round(results.Font.Size);

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        // The folders go into the profile and the hotkeys into the labels before `Save` runs, so
        // both are written in the same save.
        CancelScan();
        SearchSettings.Instance.ScanProfile.IncludePaths = folderList.Items.Cast<string>().ToArray();
        SaveHotkeys();
        SearchSettings.Instance.Save();
        Instance = null;
        base.OnFormClosed(e);
    }

    private void BuildMenus()
    {
        var file = AddMenu("File");
        AddCommand(file, "File.LoadIndex", "Load index...", LoadIndex);
        AddCommand(file, "File.SaveIndex", "Save index...", SaveIndex);
        AddCommand(file, "File.Exit", "Exit", Close);
        var actions = AddMenu("Actions");
        AddCommand(actions, "Actions.Delete", "Delete marked files", DeleteMarked);
        AddCommand(actions, "Actions.Recycle", "Send marked files to trash", RecycleMarked);
        AddCommand(actions, "Actions.HardLink", "Replace marked files with hard links", () => LinkMarked(LinkKind.HardLink));
        AddCommand(actions, "Actions.SymbolicLink", "Replace marked files with symbolic links", () => LinkMarked(LinkKind.SymbolicLink));
        AddCommand(actions, "Actions.BreakLinks", "Break links of marked files", BreakLinks);
        AddCommand(actions, "Actions.Move", "Move marked files...", MoveMarked);
        AddCommand(actions, "Actions.Compress", "Compress marked files", CompressMarked);
        AddCommand(actions, "Actions.MarkDuplicates", "Mark all but the first file of each group", MarkDuplicates);
        AddCommand(actions, "Actions.Unmark", "Unmark all", UnmarkAll);
        var view = AddMenu("View");
        AddCommand(view, "View.Log", "Operation log", ShowOperationLog);
        profilesMenu = AddMenu("Profiles");
        profilesMenu.DropDownOpening += (s, e) => BuildProfilesMenu();
        // The first build adds the separator and the profile commands; the rebuild loop removes
        // items from the top until it reaches that separator, so the separator must exist before
        // any menu opening.
        BuildProfilesMenu();
        toolsMenu = AddMenu("Tools");
        toolsMenu.DropDownOpening += (s, e) => BuildToolsMenu();
        // The first call loads the tool config and adds the separator the later rebuilds stop at.
        BuildToolsMenu();
        var options = AddMenu("Options");
        AddCommand(options, "Options.Hotkeys", "Hotkeys...", EditHotkeys);
        AddCommand(options, "Options.ExportLanguage", "Export language template...", ExportLanguage);
        var help = AddMenu("Help");
        AddCommand(help, "Help.CheckUpdates", "Check for updates", CheckForUpdates);
        AddCommand(help, "Help.Activate", "Activate...", ShowActivation);
    }

    private ToolStripMenuItem AddMenu(string text)
    {
        var item = new ToolStripMenuItem(text);
        menu.Items.Add(item);
        return item;
    }

    private void AddCommand(ToolStripMenuItem parent, string tag, string text, Action action)
    {
        // The tag also serves as the key of the menu text in language files.
        var item = new ToolStripMenuItem(text) { Tag = tag };
        // Clicks go through `RunCommand`, so an exception from a command is shown instead of
        // escaping the event handler; hotkeys reach it too, because `PerformClick` raises this
        // event.
        item.Click += (s, e) => RunCommand(action);
        parent.DropDownItems.Add(item);
        commands[tag] = item;
    }

    /// <summary>Runs a menu command; its error is shown to the user.</summary>
    private void RunCommand(Action action)
    {
        try
        {
            action();
        }
        catch (Exception ex)
        {
            // Logs the full exception; the user sees only its message.
            AppLog.LogError(ex, ResourceLookup.GetString(1125));
            ShowMessage(ex.Message);
        }
    }

    /// <summary>Opens the command console; its first lines scan the folders of the list.</summary>
    private void ShowConsole()
    {
        // One console is reused; a new one is made only when none exists or the last one was
        // closed. Only a new console is sent the folders, so a folder such as C:\Data becomes
        // "file [ applyToSubDir, C:\Data ]".
        if (consoleForm == null || consoleForm.IsDisposed)
        {
            consoleForm = new ConfigForm(commandModel);
            commandModel.RequestCommands(folderList.Items.Cast<string>().Select(folder => "file [ applyToSubDir, " + folder + " ]"));
        }
        consoleForm.Show();
        consoleForm.Activate();
    }

    /// <summary>Adds the folder typed above the list, or one chosen in the folder dialog.</summary>
    private void AddFolder()
    {
        // A folder already in the list is not added twice; the profile's paths are rewritten even
        // when nothing was chosen.
        string folder = ChooseFolder();
        if (folder != null && !folderList.Items.Contains(folder))
            folderList.Items.Add(folder);
        SearchSettings.Instance.ScanProfile.IncludePaths = folderList.Items.Cast<string>().ToArray();
    }

    /// <summary>
    /// The folder typed above the list (which is then cleared), or else one chosen in the folder
    /// dialog; null when none is chosen or the typed folder does not exist.
    /// </summary>
    private string ChooseFolder()
    {
        string folder = folderBox.Text.Trim();
        // Typed text takes precedence; only an empty box opens the dialog.
        if (folder.Length == 0)
        {
            using (var dialog = new FolderBrowserDialog())
                return dialog.ShowDialog(this) == DialogResult.OK ? dialog.SelectedPath : null;
        }
        if (!System.IO.Directory.Exists(folder))
        {
            ShowMessage("The folder does not exist: " + folder);
            return null;
        }
        // The box is cleared only when the folder exists, so a mistyped path stays there to be
        // corrected.
        folderBox.Clear();
        return folder;
    }

    private void RemoveFolder()
    {
        // With nothing selected the list stays as it is, but the profile's paths are still
        // rewritten from it.
        if (folderList.SelectedItem != null)
            folderList.Items.Remove(folderList.SelectedItem);
        SearchSettings.Instance.ScanProfile.IncludePaths = folderList.Items.Cast<string>().ToArray();
    }

    /// <summary>The status panel at the foot of the window and the reporter it shows.</summary>
    internal sealed class StatusView
    {
        public StatusView(Label label) => Label = label;

        public Label Label { get; }

        /// <summary>
        /// The reporter can be replaced; each panel starts with a new, empty one.
        /// </summary>
        public StatusReporter Reporter { get; set; } = new StatusReporter();
    }
}
