using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

/// <summary>
/// The main window's Actions and View menus: each file operation runs through its own entry point
/// of <see cref="FileOperationRunner"/> in the background, its progress in the status panel, its
/// entries in the operation log and its errors shown to the user.
/// </summary>
internal sealed partial class FormStyler
{
    private readonly FileOperationLog operationLog = new FileOperationLog();
    private readonly UsageSummary operationStatistics = new UsageSummary();
    private LogViewerForm logViewer;
    private bool operationRunning;

    /// <summary>The engine of the last scan (a new one before any scan): its profile sets the operations' parallelism.</summary>
    private ScanEngine OperationScanner => lastScanner ?? (lastScanner = new ScanEngine(SearchSettings.Instance.ScanProfile, new StatusReporter()));

    private void DeleteMarked()
    {
        List<IFileEntry> files = MarkedFilesOrRefuse();
        if (files == null)
            return;
        bool cleanDirectories = true;
        if (SearchSettings.Instance.ScanProfile.Profile.ConfirmDeletion)
        {
            bool askAgain = true;
            if (ConfirmWithOptionsDialog.ShowConfirmWithOptions(string.Format("Delete {0} marked files?", files.Count), Text,
                    "Ask before deleting", ref askAgain, null, "Remove folders left empty", ref cleanDirectories) != DialogResult.Yes)
                return;
            SearchSettings.Instance.ScanProfile.Profile.ConfirmDeletion = askAgain;
        }
        var request = new FileOperationRunner.DeleteRequest(files, operationLog, operationStatistics)
        {
            Scanner = OperationScanner,
            CleanDirectories = cleanDirectories
        };
        RunOperation(request, runner => runner.ExecuteDeleteRequest(request));
    }

    private void RecycleMarked()
    {
        List<IFileEntry> files = MarkedFilesOrRefuse();
        if (files == null)
            return;
        var request = new FileOperationRunner.DeleteRequest(files, operationLog, operationStatistics) { Scanner = OperationScanner };
        RunOperation(request, runner => runner.CheckFileAccess(request));
    }

    private void LinkMarked(LinkKind mode)
    {
        if (MarkedFilesOrRefuse() == null)
            return;
        var request = new FileOperationRunner.GroupRequest(groups, OperationScanner, operationLog, operationStatistics) { Mode = mode, CheckAttributes = true };
        RunOperation(request, runner => runner.ProcessSelectedGroups(request));
    }

    private void BreakLinks()
    {
        if (MarkedFilesOrRefuse() == null)
            return;
        var request = new FileOperationRunner.GroupRequest(groups, OperationScanner, operationLog, operationStatistics);
        RunOperation(request, runner => runner.ProcessGroupsInParallel(request));
    }

    private void MoveMarked()
    {
        List<IFileEntry> files = MarkedFilesOrRefuse();
        if (files == null)
            return;
        string target = ChooseFolder();
        if (target == null)
            return;
        bool keepBoth = true;
        bool overwrite = false;
        if (ConfirmWithOptionsDialog.ShowConfirmWithOptions(string.Format("Move {0} marked files to {1}?", files.Count, target), Text,
                "Keep both when the name is taken", ref keepBoth, null, "Remove source folders left empty", ref overwrite) != DialogResult.Yes)
            return;
        var pairs = files.Select(file => new KeyValuePair<IFileEntry, string>(file, Path.Combine(target, file.Name))).ToList();
        var request = new FileOperationRunner.RenameRequest(pairs, target, operationLog, operationStatistics, OperationScanner)
        {
            KeepBoth = keepBoth,
            Overwrite = overwrite
        };
        RunOperation(request, runner => runner.CopyFilesToTarget(request));
    }

    private void CompressMarked()
    {
        if (MarkedFilesOrRefuse() == null)
            return;
        var request = new FileOperationRunner.OperationContext(operationLog, operationStatistics);
        ScanEngine settings = OperationScanner;
        RunOperation(request, runner => runner.OverwriteGroupFiles(groups, true, false, settings, request.Completed, request.Statistics));
    }

    private void ShowOperationLog()
    {
        if (logViewer == null || logViewer.IsDisposed)
            logViewer = new LogViewerForm();
        logViewer.ShowLog(operationLog);
    }

    /// <summary>The marked files; with none, the user is told so and null is returned.</summary>
    private List<IFileEntry> MarkedFilesOrRefuse()
    {
        List<IFileEntry> files = GetMarkedFiles();
        if (operationRunning || scanner != null)
        {
            ShowMessage("Another job is running.");
            return null;
        }
        if (files.Count == 0)
        {
            ShowMessage("No files are marked.");
            return null;
        }
        return files;
    }

    /// <summary>
    /// Runs one operation in the background with a new runner; afterwards the list shows the new
    /// state of the files and the request's errors are shown.
    /// </summary>
    private void RunOperation(FileOperationRunner.OperationContext request, Action<FileOperationRunner> operation)
    {
        var runner = new FileOperationRunner();
        StatusPanel.Reporter = runner.Progress;
        operationRunning = true;
        Task.Run(() => operation(runner)).ContinueWith(task =>
        {
            operationRunning = false;
            if (task.IsFaulted)
                request.Errors.Add(task.Exception.GetBaseException().Message);
            runner.Progress.SetMessage(string.Empty);
            // Files that are gone (sent to the trash, say) leave the list; the others show their new stats.
            foreach (IFileEntry file in groups.SelectMany(group => group).Where(file => !file.IsDeleted && !file.IsInArchive))
            {
                if (FileAttributeHelper.Exists(FilePath.ToText(file.Path)))
                    file.RefreshStats(true);
                else
                    file.IsDeleted = true;
            }
            foreach (IFileEntry file in groups.SelectMany(group => group).Where(file => file.IsDeleted))
                file.IsMarked = false;
            RefreshResults();
            if (request.Errors.Count > 0)
                ShowMessage(string.Join(Environment.NewLine, request.Errors.Distinct().Take(20)));
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }
}
