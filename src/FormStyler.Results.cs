/*
 * Runs a scan on a worker task and shows its duplicate groups in a checked list. Each file row's
 * Tag is its entry and each header row's Tag is its group. Check boxes and the mark and unmark
 * commands set IsMarked on the entries, then choose each group's kept file. RefreshResults
 * rebuilds every row from the groups, so it follows each change. While a scan engine is set, a
 * second scan cannot start.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

/// <summary>
/// The main window's scan and results list: each duplicate group is a header row followed by its
/// files; a check box marks the files that an operation acts on.
/// </summary>
internal sealed partial class FormStyler
{
    private List<Candidate> groups = new List<Candidate>();
    /// <summary>
    /// The running scan, null when idle; while it is set, StartScan does nothing and operations
    /// refuse to start.
    /// </summary>
    private ScanEngine scanner;
    /// <summary>
    /// The last finished scan, which the operations reuse for their settings.
    /// </summary>
    private ScanEngine lastScanner;
    /// <summary>
    /// True while RefreshResults adds rows, so that ItemCheck events raised by rows added already
    /// checked leave the marks alone.
    /// </summary>
    private bool filling;
    /// <summary>
    /// The row that was under the pointer at the last move, so the preview changes only when the
    /// pointer enters another row.
    /// </summary>
    private ListViewItem hoveredItem;

    /// <summary>The duplicate groups that the list shows.</summary>
    public List<Candidate> Groups => groups;

    private void InitializeResults()
    {
        results.Columns.Add("Name", 220);
        results.Columns.Add("Folder", 260);
        results.Columns.Add("Size", 90, HorizontalAlignment.Right);
        results.Columns.Add("Date", 130);
        results.Columns.Add("Links", 50, HorizontalAlignment.Right);
        results.Columns.Add("Tags", 200);
        results.ItemCheck += OnItemCheck;
        results.MouseMove += OnResultsMouseMove;
        results.MouseLeave += (s, e) => ImagePreviewForm.GetInstance().HidePreview();
    }

    private void StartScan()
    {
        if (scanner != null)
            return;
        var settings = SearchSettings.Instance.ScanProfile;
        settings.IncludePaths = folderList.Items.Cast<string>().ToArray();
        var reporter = new StatusReporter();
        StatusPanel.Reporter = reporter;
        scanner = new ScanEngine(settings, reporter);
        scanButton.Enabled = false;
        cancelButton.Enabled = true;
        // The continuation needs this local copy, because it clears scanner before storing the
        // finished engine.
        var running = scanner;
        // The continuation runs on the UI thread's context, so it can touch the buttons and the
        // list.
        Task.Run(() => running.Run()).ContinueWith(task =>
        {
            scanner = null;
            lastScanner = running;
            scanButton.Enabled = true;
            cancelButton.Enabled = false;
            if (task.IsFaulted)
                ShowMessage(task.Exception.GetBaseException().Message);
            else
                ShowGroups(task.Result);
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    private void CancelScan()
    {
        // Only sets the progress flag; the task is not waited for, and its continuation still
        // shows whatever groups it returns.
        if (scanner != null)
            scanner.Progress.Completed = true;
    }

    /// <summary>Shows the groups in the list; each file keeps its marked flag.</summary>
    public void ShowGroups(IEnumerable<Candidate> found)
    {
        // Copied into a list so that later refreshes do not enumerate the source again.
        groups = found.ToList();
        RefreshResults();
    }

    /// <summary>Fills the list anew from the groups, leaving out deleted files.</summary>
    public void RefreshResults()
    {
        filling = true;
        results.BeginUpdate();
        results.Items.Clear();
        foreach (Candidate group in groups)
        {
            // A group whose files are all deleted gets no rows at all.
            var files = group.Where(file => !file.IsDeleted).ToList();
            if (files.Count == 0)
                continue;
            // Three undeleted files give a header of "3 x " followed by the first undeleted file's
            // length as NumberFormatter formats it.
            var header = new ListViewItem(string.Format("{0} x {1}", files.Count, NumberFormatter.FormatByteSize(files[0].ContentLength)))
            {
                Font = new Font(results.Font, FontStyle.Bold),
                BackColor = SystemColors.Control,
                Tag = group
            };
            results.Items.Add(header);
            foreach (IFileEntry file in files)
            {
                var item = new ListViewItem(file.Name)
                {
                    Tag = file,
                    Checked = file.IsMarked,
                    ImageKey = GetIconKey(file)
                };
                item.SubItems.Add(file.Folder?.ToString() ?? string.Empty);
                item.SubItems.Add(NumberFormatter.FormatByteSize(file.ContentLength));
                item.SubItems.Add(file.LastWriteTime.ToString("g"));
                // Symbolic links show an arrow instead of a hard-link count.
                item.SubItems.Add(file.IsSymbolicLink ? "->" : file.LinkCount.ToString());
                item.SubItems.Add(GetTagText(file));
                results.Items.Add(item);
            }
        }
        results.EndUpdate();
        filling = false;
    }

    /// <summary>The marked files of all groups.</summary>
    public List<IFileEntry> GetMarkedFiles() => groups.SelectMany(group => group).Where(file => file.IsMarked && !file.IsDeleted).ToList();

    private void OnItemCheck(object sender, ItemCheckEventArgs e)
    {
        if (filling)
            return;
        ListViewItem item = results.Items[e.Index];
        if (!(item.Tag is IFileEntry file))
        {
            // A group's header row has no check box of its own.
            e.NewValue = CheckState.Unchecked;
            return;
        }
        // The kept file is chosen again for the group that FindBestMatch returns for this file.
        file.IsMarked = e.NewValue == CheckState.Checked;
        SetKeptFile(groups.FindBestMatch(file));
    }

    /// <summary>The group's first file that is not marked is the one that stays (IsKept).</summary>
    private static void SetKeptFile(Candidate group)
    {
        if (group == null)
            return;
        // With every file marked or deleted, kept is null and no file stays; for [A marked, B, C],
        // B is kept.
        IFileEntry kept = group.FirstOrDefault(file => !file.IsMarked && !file.IsDeleted);
        foreach (IFileEntry file in group)
            file.IsKept = file == kept;
    }

    private void MarkDuplicates()
    {
        foreach (Candidate group in groups)
        {
            var files = group.Where(file => !file.IsDeleted).ToList();
            // The first undeleted file stays unmarked, and protected files end up unmarked even if
            // they were marked before. For [A, B protected, C], only C is marked and A is kept.
            for (int i = 0; i < files.Count; i++)
                files[i].IsMarked = i > 0 && !files[i].IsProtected;
            SetKeptFile(group);
        }
        RefreshResults();
    }

    private void UnmarkAll()
    {
        foreach (IFileEntry file in groups.SelectMany(group => group))
            file.IsMarked = false;
        foreach (Candidate group in groups)
            SetKeptFile(group);
        RefreshResults();
    }

    private void OnResultsMouseMove(object sender, MouseEventArgs e)
    {
        // With previews off, hoveredItem is not updated either.
        if (!SearchSettings.Instance.ScanProfile.Profile.ShowPreview)
            return;
        ListViewItem item = results.GetItemAt(e.X, e.Y);
        ListViewItem previous = hoveredItem;
        hoveredItem = item;
        if (item == previous)
            return;
        ImagePreviewForm preview = ImagePreviewForm.GetInstance();
        if (item?.Tag is IFileEntry file)
        {
            // The preview appears 16 pixels to the right of and below the pointer.
            preview.ShowPreview(file, results.PointToScreen(new Point(e.X + 16, e.Y + 16)));
        }
        else
        {
            preview.HidePreview();
        }
    }

    private string GetIconKey(IFileEntry file)
    {
        // Lower-casing lets .JPG and .jpg share one image.
        string key = Path.GetExtension(file.Name).ToLowerInvariant();
        // An empty key means "no image" to the list, so files without an extension share the key ".".
        if (key.Length == 0)
            key = ".";
        if (!results.SmallImageList.Images.ContainsKey(key))
        {
            Icon icon = file.IsInArchive ? null : IconExtractor.GetIcon(FilePath.ToText(file.Path));
            // Nothing is stored on failure, so extraction is tried again at the next refresh.
            if (icon == null)
                return null;
            results.SmallImageList.Images.Add(key, icon);
        }
        return key;
    }

    /// <summary>The tag text of a media file, empty for other files.</summary>
    private static string GetTagText(IFileEntry file) => (file.Metadata as FileMetadata)?.TagText ?? string.Empty;

    /// <summary>The results list of the main window.</summary>
    internal sealed class ResultsView : ListView
    {
        public ResultsView()
        {
            Dock = DockStyle.Fill;
            View = View.Details;
            CheckBoxes = true;
            FullRowSelect = true;
            SmallImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
        }

        public bool IsClosed => IsDisposed;

        /// <summary>The selected file's path, for error reports.</summary>
        public string GetSelectionInfo() => (SelectedItems.Count > 0 ? SelectedItems[0].Tag : null)?.ToString() ?? string.Empty;

        /// <summary>
        /// Null when nothing is selected or when a header row is selected.
        /// </summary>
        public IFileEntry SelectedFile => SelectedItems.Count > 0 ? SelectedItems[0].Tag as IFileEntry : null;
    }
}
