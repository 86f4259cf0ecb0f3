/*
 * Runs bulk file operations over scanned file entries: deleting files and zip members, checking
 * write access and recycling, replacing duplicates with hard or symbolic links, breaking such
 * links by copying, moving files to new paths, and compressing files. Each public method takes a
 * request derived from OperationContext, which carries the input, an error list, a
 * completed-operation log and statistics. The method writes its results into that request rather
 * than throwing per file. All methods report through the one StatusReporter made in the
 * constructor: they check Completed to stop early and tick Timing per file. Linking and link
 * breaking share one pattern: rename the file to a temporary name, build the replacement at the
 * original path, then delete the temporary file, renaming it back if the replacement fails.
 */
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Every operation on one instance reports through the same Progress object, so Count, Timing and
/// Completed are shared by whatever runs on the runner. Disposing the runner disposes that
/// reporter.
/// </summary>
internal sealed class FileOperationRunner : IDisposable
{
    /// <summary>
    /// Set once in the constructor and never replaced. The delete, link, move and compress
    /// operations set its Count and reset its Timing when they start.
    /// </summary>
    private readonly StatusReporter progress;

    public StatusReporter Progress => progress;

    public void Dispose()
    {
        Progress?.Dispose();
    }

    /// <summary>
    /// A file qualifies for hard-linking to targetFile only when it is marked, is not already the
    /// same file as the target, and its folder's root has the same Id as the target's root. A hard
    /// link can only join names on one volume.
    /// </summary>
    private static bool IsHardLinkCandidate(IFileEntry file, IFileEntry targetFile)
    {
        return file.IsMarked && !file.IsSameFileAs(targetFile) && file.Folder.GetRoot().Id == targetFile.Folder.GetRoot().Id;
    }

    /// <summary>
    /// Builds the reporter with a UsageSummary as the secondary sink and no primary sink. It then
    /// restarts that summary's clock, so elapsed time counts from construction.
    /// </summary>
    public FileOperationRunner()
    {
        StatusReporter reporter = new StatusReporter();
        reporter.SecondarySink = new UsageSummary();
        reporter.PrimarySink = null;
        progress = reporter;
        Progress.SecondarySink.clock.Restart();
    }

    /// <summary>
    /// Deletes the request's files that are not inside archives, using several threads only when a
    /// drive is solid state. It can then remove folders left empty, and finally deletes archive
    /// members through DeleteArchiveEntries. Each file is dropped from ScanEngine.Latest before its
    /// delete. A failure is recorded in request.Errors and the loop goes on. The finally always
    /// ends the parallel scope and clears the status message, even if a step throws.
    /// </summary>
    public void ExecuteDeleteRequest(DeleteRequest request)
    {
        AppLog.TraceMessage(ResourceLookup.GetString(977));

        // Archive members are left out here; DeleteArchiveEntries reads request.Files again and
        // picks them out.
        List<IFileEntry> selectedFiles = request.Files.Where(file => !file.IsInArchive).ToList();
        bool hasParallelDrive = selectedFiles.Any(file => file.VolumeNode.IsSolidState);
        // With no Scanner the processor count is used. The degree drops to 1 unless some file has
        // VolumeNode.IsSolidState.
        int degree = request.Scanner?.Profile.ActiveThreads ?? Environment.ProcessorCount;
        degree = hasParallelDrive ? degree : 1;
        // Gives the progress share of one file: four files give 25 per file. With no disk files
        // the float division yields infinity, but the loop then has nothing to run.
        float increment = 100f / (float)selectedFiles.Count;
        FileOperation operationType = FileOperation.Delete;
        Progress.Count = selectedFiles.Count;
        Progress.Timing.Reset();
        // Local to this call, so it serializes only the files of this delete run.
        object syncLock = new object();
        try
        {
            ParallelScope.BeginOperation();
            ParallelOptions options = new ParallelOptions
            {
                MaxDegreeOfParallelism = degree
            };
            Parallel.ForEach(selectedFiles, options, delegate(IFileEntry file, ParallelLoopState loopState)
            {
                bool lockTaken = false;
                // Cancellation stops the loop. Iterations already past this check still finish
                // their own file.
                if (Progress.Completed)
                {
                    loopState.Stop();
                    return;
                }

                // Files whose parent lacks IsSolidState are serialized through syncLock even on a parallel
                // run.
                if (degree > 1 && !file.Folder.IsSolidState)
                {
                    // Monitor.Enter sets lockTaken only once the lock is held, so the finally
                    // releases it only if it was acquired.
                    Monitor.Enter(syncLock, ref lockTaken);
                }

                try
                {
                    string path = FilePath.ToText(file.Path);
                    try
                    {
                        // A file already gone is skipped silently: no error, no statistics, and no
                        // progress tick, because the return jumps past the increment below.
                        if (!FileAttributeHelper.Exists(path))
                        {
                            return;
                        }
                        Progress.AddThreadMessage(path, null, null, null, null);
                        // The entry leaves the latest scan before the delete. The catch below puts
                        // it back if the file survives the failure.
                        ScanEngine.Latest.ForgetFile(file);
                        // Read-only or system files are set to Normal first so DeleteFile can
                        // remove them. Their old attributes are not kept.
                        if ((FileAttributeHelper.GetAttributes(path) & (FileAttributes.ReadOnly | FileAttributes.System)) != 0)
                        {
                            AppLog.TraceFormat(ResourceLookup.GetString(2088), path);
                            FileAttributeHelper.SetAttributes(path, FileAttributes.Normal);
                        }

                        ElapsedTimer timer = ElapsedTimer.StartNew();
                        AppLog.TraceFormat(ResourceLookup.GetString(2089), path);
                        // The link count is read before the file is gone. Its size counts toward
                        // DeletedBytes only for the last link, since removing one of several hard
                        // links frees no data.
                        int linkCount = file.GetLinkCount();
                        FileAttributeHelper.DeleteFile(path);
                        AppLog.TraceFormat(ResourceLookup.GetString(2090), path, timer.ElapsedMilliseconds);
                        file.IsDeleted = true;
                        // The log entry and the counters are written only after DeleteFile
                        // returned without throwing.
                        FileOperationLogExtensions.AddEntry(request.Completed, operationType, path);
                        request.Statistics.DeletedFiles.Increment();
                        request.Statistics.HandledFiles.Increment();
                        if (linkCount == 1)
                        {
                            request.Statistics.DeletedBytes.Add(file.SizeOnDisk);
                        }
                    }
                    catch (Exception ex)
                    {
                        AppLog.TraceFormat(ResourceLookup.GetString(2091), path, ex.Message);
                        // Only the exception message is kept. The path appears in the trace line
                        // above, not in request.Errors.
                        request.Errors.Add(ex.Message);
                        // RestoreFile is called only if the file is still there after the failure.
                        if (FileAttributeHelper.Exists(path))
                        {
                            ScanEngine.Latest.RestoreFile(file);
                        }
                    }

                    // Failed files advance progress just like deleted ones. With increment 25, the
                    // third finished file sets 75 percent whatever order the threads finish in.
                    Progress.Timing.Increment();
                    Progress.SetPercent(Progress.Timing.Value * increment);
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(syncLock);
                    }
                }
            });
            // Runs after the parallel loop has returned, so every delete has finished before any
            // folder is checked. The set drops repeated folders, so each distinct folder starts
            // one upward walk, though walks from sibling folders can meet at a shared parent.
            if (request.CleanDirectories)
            {
                HashSet<DirectoryNode> directories = new HashSet<DirectoryNode>();
                foreach (IFileEntry item in selectedFiles)
                {
                    directories.Add(item.Folder);
                }
                EnumerableExtensions.ForEachItem(directories, delegate(DirectoryNode directory)
                {
                    RemoveEmptyParents(directory, delegate(string removedPath)
                    {
                        // A removed folder is logged with a trailing separator, the same form
                        // CheckFileAccess uses to tell a folder from a file.
                        FileOperationLogExtensions.AddEntry(request.Completed, FileOperation.DeleteDirectory, FilePath.EnsureTrailingSeparator(removedPath));
                    });
                });
            }

            // Archive members are handled last, still inside the try, so the finally runs after
            // them as well.
            DeleteArchiveEntries(request);
        }
        finally
        {
            // EndOperation gets a five-second span and runs even when a delete or the folder
            // cleanup throws.
            ParallelScope.EndOperation(TimeSpan.FromSeconds(5.0));
            Progress.SetMessage("");
            AppLog.TraceMessage(ResourceLookup.GetString(978));
        }
    }

    /// <summary>
    /// Deletes archive members from their zip files. Each archive is opened once in Update mode,
    /// its matching entries are deleted, and the file is rewritten when the archive is disposed.
    /// Only members of type DelegatingFileInfo are handled; other archive entries in request.Files
    /// are passed over. A failure opening or saving one archive is logged and recorded, and the
    /// next archive is still processed.
    /// </summary>
    private void DeleteArchiveEntries(DeleteRequest request)
    {
        // Entries with IsInArchive are grouped by ArchivePath, so each archive is opened and rewritten once,
        // however many entries it loses.
        var archiveGroups = request.Files.Where(file => file.IsInArchive).OfType<DelegatingFileInfo>().ToLookup(file => file.ArchivePath);
        if (!archiveGroups.Any())
        {
            return;
        }

        // Called once, before any archive file is opened below with read-write access.
        OperationScope.CloseArchives();
        foreach (IGrouping<string, DelegatingFileInfo> archiveGroup in archiveGroups)
        {
            try
            {
                string archivePath = archiveGroup.Key;
                var deletedFiles = new List<DelegatingFileInfo>();
                // FileMode.Open throws if the archive no longer exists. The catch below then
                // records the error for the whole group.
                using (FileStream stream = new FileStream(archivePath, FileMode.Open, FileAccess.ReadWrite))
                {
                    using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Update))
                    {
                        Progress.Percent = -1.0;
                        foreach (DelegatingFileInfo archivedFile in archiveGroup)
                        {
                            // The entry name is FolderInArchive followed by Name, matched exactly and
                            // case-sensitively against FullName.
                            string entryName = archivedFile.FolderInArchive + archivedFile.Name;
                            ZipArchiveEntry entry = archive.Entries
                                .FirstOrDefault(candidate => candidate.FullName == entryName);
                            if (entry != null)
                            {
                                entry.Delete();
                                deletedFiles.Add(archivedFile);
                                continue;
                            }

                            // A member with no matching entry is both logged and added to
                            // request.Errors. The loop goes on with the rest of the group.
                            AppLog.LogError(string.Format(ResourceLookup.GetString(979), archivedFile));
                            request.Errors.Add(string.Format(ResourceLookup.GetString(979), archivedFile));
                        }

                        // This message is set while the archive is still open, before disposing it
                        // writes the changes.
                        AppLog.TraceMessage(ResourceLookup.GetString(980) + archivePath + "'");
                        Progress.SetMessage(ResourceLookup.GetString(980) + archivePath + "'");
                    }
                }
                // Runs only after the archive has been disposed, which is when Update mode writes
                // the changes. If that throws, no entry of the group is marked or counted; entries
                // that were not found are left out.
                foreach (DelegatingFileInfo deletedFile in deletedFiles)
                {
                    deletedFile.IsDeleted = true;
                    deletedFile.IsMarked = false;
                    FileOperationLogExtensions.AddEntry(request.Completed, FileOperation.Delete, FilePath.ToText(deletedFile.Path));
                    request.Statistics.DeletedFiles.Increment();
                    request.Statistics.HandledFiles.Increment();
                }
            }
            catch (Exception ex)
            {
                // One message covers the whole archive. Members of this group stay marked and
                // uncounted.
                AppLog.LogError(ResourceLookup.GetString(3) + ex.Message + ResourceLookup.GetString(981));
                request.Errors.Add(ex.Message);
            }
        }
    }

    /// <summary>
    /// Walks upward, removing each level that exists, is not IsMountPoint and has no entries left. It stops
    /// at a node without Parent, at a non-empty level, and at a level that failed to go. Failures of
    /// the removal itself are ignored.
    /// </summary>
    private static void RemoveEmptyParents(DirectoryNode directory, Action<string> onRemoved)
    {
        while (true)
        {
            // The null-conditional also ends the walk when directory itself is null.
            if (directory?.Parent == null)
            {
                break;
            }
            // ToString gives the path text that Exists, the entry check, Delete and onRemoved all
            // use.
            string directoryPath = directory.ToString();
            // A level that no longer exists is not deleted, but the walk still climbs to its
            // parent, since the Exists check below is then false.
            if (DirectoryHelper.Exists(directoryPath))
            {
                if (ArchiveReader.IsMountPoint(directoryPath))
                {
                    break;
                }
                // Any entry matching "*", file or folder, keeps this level. Any stops at the first
                // one found.
                if (DirectoryHelper.EnumerateEntries(directoryPath, "*").Any())
                {
                    break;
                }
                try
                {
                    AppLog.TraceFormat(ResourceLookup.GetString(982), directoryPath);
                    DirectoryHelper.Delete(directoryPath);
                    // onRemoved runs only when Delete returned without throwing.
                    onRemoved?.Invoke(directoryPath);
                }
                catch
                {
                }
            }

            // A level still present means its Delete failed silently. Its parent holds it, so the
            // parent cannot be empty either.
            if (DirectoryHelper.Exists(directoryPath))
            {
                break;
            }
            directory = directory.Parent;
        }
    }

    /// <summary>
    /// Checks each file of the request for write access before anything else happens to it, and
    /// gathers files that ArchiveReader.CanRecycle accepts for one call to Recycle. Files are
    /// visited sorted by folder and then by name. A failure for one file is logged, added to
    /// request.Errors, and the loop moves on. Cancelling returns at once, so nothing gathered so
    /// far is recycled. A null request or file list returns before any logging.
    /// </summary>
    public void CheckFileAccess(DeleteRequest request)
    {
        if (request?.Files == null)
        {
            return;
        }
        AppLog.TraceMessage(ResourceLookup.GetString(983));

        List<string> recyclePaths = new List<string>();
        // Sorting keeps the files of one folder next to each other in recyclePaths. The list is
        // sized to the file count up front.
        List<IFileEntry> sortedFiles = EnumerableExtensions.ToListWithCapacity(request.Files.OrderBy(file => file.Folder).ThenBy(file => file.Name), request.Files.Count);
        AppLog.TraceMessage(ResourceLookup.GetString(984));
        // With no files the double division yields infinity, but the loop does not run.
        double step = 100.0 / sortedFiles.Count;
        for (int i = 0; i < sortedFiles.Count; i++)
        {
            FilePath filePath = sortedFiles[i].Path;
            if (Progress.Completed)
            {
                return;
            }
            // Level follows the position in the sorted list: with 200 files, step is 0.5 and file
            // 50 sets 25.
            Progress.Level = (int)((double)i * step);
            try
            {
                bool attributesChanged = false;
                // The original attributes are read before any change, so the finally can put them
                // back exactly.
                FileAttributes fileAttributes = FileAttributeHelper.GetAttributes(FilePath.ToText(filePath));
                try
                {
                    if ((fileAttributes & FileAttributes.ReadOnly) != 0)
                    {
                        AppLog.TraceFormat(ResourceLookup.GetString(985), filePath);
                        FileAttributeHelper.SetAttributes(FilePath.ToText(filePath), FileAttributes.Normal);
                        attributesChanged = true;
                    }

                    // Files for which CanRecycle holds are not opened but gathered for Recycle after the
                    // loop.
                    if (ArchiveReader.CanRecycle(FilePath.ToText(filePath)))
                    {
                        AppLog.TraceFormat(ResourceLookup.GetString(986), filePath);
                        recyclePaths.Add(FilePath.ToText(filePath));
                    }
                    else
                    {
                        AppLog.TraceFormat(ResourceLookup.GetString(987), filePath);
                        // Opening for write and closing at once tests write access without
                        // touching the content. A missing or locked file throws into the catch
                        // below.
                        using (new FileStream(FilePath.ToText(filePath), FileMode.Open, FileAccess.Write))
                        {
                        }
                    }
                }
                finally
                {
                    // Attributes are restored even when the open or the CanRecycle check throws.
                    if (attributesChanged)
                    {
                        AppLog.TraceFormat(ResourceLookup.GetString(988), filePath);
                        FileAttributeHelper.SetAttributes(FilePath.ToText(filePath), fileAttributes);
                    }
                }
            }
            catch (Exception ex)
            {
                AppLog.LogError(string.Format(ResourceLookup.GetString(989), ex.Message, filePath));
                request.Errors.Add(ex.Message);
            }
        }
        Progress.Level = -1;
        if (recyclePaths.Count > 0)
        {
            try
            {
                // Folders whose contents are all listed are collapsed into the folder itself
                // before Recycle.
                recyclePaths = CollapseEmptyDirectories(recyclePaths);
                // Recycle gets the collapsed list. Any folder in it stands for every listed file
                // that lived in it.
                ArchiveReader.Recycle(recyclePaths, true);
            }
            finally
            {
                // In finally, so each path that no longer exists is logged even if Recycle throws. A
                // trailing separator marks a folder.
                foreach (string item in recyclePaths.Where(path => !FileAttributeHelper.Exists(path)))
                {
                    FileOperation operation = FileOperation.Recycle;
                    if (item.EndsWith(FilePath.DirectorySeparator, StringComparison.OrdinalIgnoreCase))
                    {
                        operation = FileOperation.RecycleDirectory;
                    }

                    FileOperationLogExtensions.AddEntry(request.Completed, operation, item);
                    // Only paths that are gone afterwards are counted. If Recycle removes part of
                    // the list, only that part appears in the log and statistics.
                    request.Statistics.RecycledFiles.Increment();
                    request.Statistics.HandledFiles.Increment();
                }
            }
        }
        AppLog.TraceMessage(ResourceLookup.GetString(990));
    }

    /// <summary>
    /// Replaces duplicates with hard or symbolic links to the kept files of each group, as
    /// request.Mode says. Groups without any IsKept file are dropped. Each kept file then yields
    /// one DuplicateGroup with its own list of files to replace. The groups are split into a
    /// parallel set and a sequential set, which runs afterwards. Cancellation stops both loops, and
    /// the parallel scope is always ended in the finally.
    /// </summary>
    public void ProcessSelectedGroups(GroupRequest request)
    {
        // Only HardLink counts as hard-link mode; any other mode value takes the symbolic branches
        // below.
        string modeName = ((request.Mode == LinkKind.HardLink) ? ResourceLookup.GetString(992) : ResourceLookup.GetString(991));
        AppLog.TraceMessage(ResourceLookup.GetString(993) + modeName + ".");

        List<Candidate> selectedGroups = request.Groups.Where(candidate => candidate.Any(file => file.IsKept)).ToList();
        List<DuplicateGroup> duplicateGroups = new List<DuplicateGroup>();
        foreach (Candidate item in selectedGroups)
        {
            // Each IsKept file of a group becomes its own target. In hard link mode a file
            // is replaced only if it is marked (IsMarked), is not IsSameFileAs the target and has the same
            // GetRoot().Id on its parent.
            IEnumerable<DuplicateGroup> targetGroups = from target in item.Where(file => file.IsKept).ToArray()
                select request.Mode == LinkKind.HardLink
                    ? new DuplicateGroup(target, item, item.Where(file => IsHardLinkCandidate(file, target)).ToList())
                    : new DuplicateGroup(target, item, item.Where(file => file.IsMarked && AccessRuleExtensions.IsVirtualDrive(file.Folder.GetRoot())).ToList());
            // A candidate with two kept files adds two DuplicateGroups sharing one Candidate. A
            // marked file can then sit in both lists.
            duplicateGroups.AddRange(targetGroups);
        }

        // Adds the size of each list, so a file listed under two targets is counted twice here.
        int total = duplicateGroups.Sum(duplicateGroup => duplicateGroup.FilesToReplace.Count);
        int degreeOfParallelism = request.FileScanner.Profile.ActiveThreads;
        // With fewer than two groups the degree drops to 1, so every group falls into the
        // sequential list.
        if (duplicateGroups.Count < 2)
        {
            degreeOfParallelism = 1;
        }
        // A group joins the parallel pass only if every file to replace has Folder.GetRoot().IsSolidState. The
        // rest run one by one after the parallel loop has ended.
        List<DuplicateGroup> parallelGroups = duplicateGroups.Where(duplicateGroup =>
        {
            if (degreeOfParallelism > 1)
            {
                return duplicateGroup.FilesToReplace.All(file => file.Folder.GetRoot().IsSolidState);
            }
            return false;
        }).ToList();
        // Except keeps the remaining groups in their original order.
        List<DuplicateGroup> sequentialGroups = duplicateGroups.Except(parallelGroups).ToList();
        float increment = 100f / (float)total;
        Progress.Count = total;
        Progress.Timing.Reset();

        // Shared by both loops. It picks the link kind, and after each group sets the percentage
        // from the shared Timing counter, which the link methods tick per handled file.
        void ProcessGroup(DuplicateGroup duplicateGroup, double progressStep)
        {
            if (request.Mode == LinkKind.HardLink)
            {
                ReplaceWithHardLinks(request, duplicateGroup);
            }
            else
            {
                // Symbolic mode gets the whole original group, not FilesToReplace. Files already
                // handled have IsMarked cleared and are passed over.
                ReplaceWithSymbolicLinks(request, duplicateGroup.OriginalGroup);
            }

            Progress.SetPercent(Progress.Timing.Value * progressStep);
        }

        try
        {
            ParallelScope.BeginOperation();
            ParallelOptions options = new ParallelOptions
            {
                MaxDegreeOfParallelism = degreeOfParallelism
            };
            Parallel.ForEach(parallelGroups, options, delegate(DuplicateGroup duplicateGroup, ParallelLoopState loopState)
            {
                if (Progress.Completed)
                {
                    loopState.Stop();
                }
                else
                {
                    ProcessGroup(duplicateGroup, increment);
                }
            });
            // Starts only after Parallel.ForEach has returned, so no sequential group overlaps a
            // parallel one.
            foreach (DuplicateGroup group in sequentialGroups)
            {
                if (Progress.Completed)
                {
                    break;
                }
                ProcessGroup(group, increment);
            }
        }
        finally
        {
            ParallelScope.EndOperation(TimeSpan.FromSeconds(5.0));
        }
        AppLog.TraceMessage(ResourceLookup.GetString(994));
    }

    /// <summary>
    /// Turns each file in group.FilesToReplace into a hard link to group.TargetFile: rename the
    /// file to a temporary name, create the link at its path, then delete the temporary copy. If
    /// linking fails, the copy is renamed back. Per-file errors go to request.Errors. An exception
    /// from the attribute or rename calls is not caught here and leaves the method once the finally
    /// has run. The finally refreshes the stats of the target and of every listed file in all
    /// cases.
    /// </summary>
    private void ReplaceWithHardLinks(GroupRequest request, DuplicateGroup group)
    {
        try
        {
            foreach (IFileEntry replacedFile in group.FilesToReplace)
            {
                if (Progress.Completed)
                {
                    return;
                }
                // IsMarked is checked and cleared under the entry's lock before any other check, so a
                // file listed under several targets is handled at most once, even by groups that
                // run in parallel. The progress tick counts it even when it is skipped.
                lock (replacedFile)
                {
                    if (!replacedFile.HasValidKey || !replacedFile.IsMarked)
                    {
                        continue;
                    }
                    replacedFile.IsMarked = false;
                }
                Progress.Timing.Increment();
                // Read again for each file, because the link-limit rule below can swap TargetFile
                // partway through the loop.
                IFileEntry targetFile = group.TargetFile;
                string targetPath = FilePath.ToText(targetFile.NormalizedPath);
                // A file that already is the target has used its progress tick but is otherwise
                // left alone.
                if (replacedFile.IsSameFileAs(targetFile))
                {
                    continue;
                }
                // NTFS caps a file at 1024 links. Once the target holds 1023 in a group ranked
                // above 1023, the current file becomes the target and stays unlinked (its IsMarked is
                // already cleared). The files after it then link to the new target, so 1500 copies
                // are split across two targets.
                if (group.Rank > 1023 && targetFile.GetLinkCount() >= 1023)
                {
                    // The outgoing target's stats are refreshed before it is replaced by the
                    // current file.
                    group.TargetFile.RefreshStats(false);
                    group.TargetFile = replacedFile;
                    continue;
                }
                // Read before linking. The removed copy counts toward HardLinkedFiles only with at
                // most one link, and its size toward HardLinkSavedBytes only with exactly one, since data
                // still linked elsewhere is not freed.
                int oldReferenceCount = replacedFile.GetLinkCount();
                string replacedPath = FilePath.ToText(replacedFile.NormalizedPath);
                AppLog.TraceFormat(ResourceLookup.GetString(995), replacedPath, targetPath);
                Progress.AddThreadMessage(replacedPath, null, null, null, null);
                // A rights mismatch that Restrictions does not allow skips the file.
                // HasAccessMismatch has then added the pair to Collisions.
                if (HasAccessMismatch(request, replacedFile, targetFile))
                {
                    continue;
                }
                // Normal here stands for "nothing changed". The IsWriteDenied branch restores
                // attributes only when this value differs.
                FileAttributes targetOriginalAttributes = FileAttributes.Normal;
                // Attributes are cleared only for files flagged IsReadOnly or IsSystem.
                if (replacedFile.IsReadOnly || replacedFile.IsSystem)
                {
                    targetOriginalAttributes = FileAttributeHelper.GetAttributes(replacedPath);
                    AppLog.TraceFormat(ResourceLookup.GetString(996), replacedPath);
                    FileAttributeHelper.SetAttributes(replacedPath, FileAttributes.Normal);
                }

                // With IsWriteDenied set, the saved attributes are put back and an error is reported.
                // Nothing is renamed.
                if (replacedFile.IsWriteDenied)
                {
                    // The text comes from the thread's last Win32 error code at this point.
                    string errorText = ArchiveReader.GetErrorText(Marshal.GetLastWin32Error()).Trim();
                    if (targetOriginalAttributes != FileAttributes.Normal)
                    {
                        FileAttributeHelper.SetAttributes(replacedPath, targetOriginalAttributes);
                    }

                    string message = StringExtensions.FormatWith(StringTable.Message014, replacedPath, errorText);
                    request.Errors.Add(message);
                    continue;
                }
                // The temporary name is built in the file's own folder, so the Move below renames
                // within one volume.
                string temporaryPath = GetTemporaryFileName(replacedFile.Folder, replacedFile.Name);
                AppLog.TraceFormat(ResourceLookup.GetString(997), replacedPath, temporaryPath);
                FileAttributeHelper.Move(replacedPath, temporaryPath);
                AppLog.TraceFormat(ResourceLookup.GetString(998), replacedPath, targetPath);
                // Creates a new name at replacedPath for the target's data, with IntPtr.Zero as
                // the last argument.
                bool linked = ArchiveReader.CreateHardLink(replacedPath, targetPath, IntPtr.Zero);
                if (linked)
                {
                    AppLog.TraceFormat(ResourceLookup.GetString(999), replacedPath);
                    // The target's file id is read again after linking, before the linked entries
                    // copy from it.
                    targetFile.ReadFileId();
                    FileOperationLogExtensions.AddEntry(request.Completed, FileOperation.HardLink, FilePath.ToText(replacedFile.Path), FilePath.ToText(targetFile.Path));
                    // Every listed entry that is the replaced file or shares its key takes the
                    // target's data and is unmarked. Other names of the old file in this list
                    // follow it.
                    foreach (IFileEntry linkedFile in group.FilesToReplace.Where(file => file == replacedFile || replacedFile.HasSameKey(file)))
                    {
                        linkedFile.RefreshStats(false);
                        linkedFile.CopyFrom(targetFile);
                        linkedFile.IsMarked = false;
                    }
                }
                else
                {
                    string errorText = ArchiveReader.GetErrorText(Marshal.GetLastWin32Error()).Trim();
                    AppLog.TraceFormat(ResourceLookup.GetString(1000), errorText, temporaryPath, replacedPath);
                    // On a failed link the original is renamed back, so the file keeps its old
                    // content under its own name.
                    FileAttributeHelper.Move(temporaryPath, replacedPath);
                    string message = StringExtensions.FormatWith(StringTable.Message014, replacedPath, errorText);
                    request.Errors.Add(message);
                }
                // Counts every attempt that reached the rename, whether the link was created or
                // not.
                request.Statistics.HandledFiles.Increment();
                try
                {
                    AppLog.TraceFormat(ResourceLookup.GetString(1001), temporaryPath);
                    FileAttributeHelper.DeleteFile(temporaryPath);
                    // A copy that was renamed back after a failed link was not removed.
                    if (linked && oldReferenceCount <= 1)
                    {
                        request.Statistics.HardLinkedFiles.Increment();
                        if (oldReferenceCount == 1)
                        {
                            // Example: a replaced copy with one link and 8192 bytes on disk adds
                            // 8192 saved bytes. With two links it adds nothing, because the other
                            // name still holds the data.
                            request.Statistics.HardLinkSavedBytes.Add(replacedFile.SizeOnDisk);
                        }
                    }
                }
                catch (Exception)
                {
                    AppLog.TraceMessage(ResourceLookup.GetString(1002));
                    if (ArchiveReader.PathExists(temporaryPath))
                    {
                        string message = StringExtensions.FormatWith(StringTable.Message042, replacedPath) + " " + StringExtensions.FormatWith(StringTable.Message043, Path.GetFileName(temporaryPath));
                        request.Errors.Add(message);
                    }
                    else
                    {
                        string errorText = ArchiveReader.GetErrorText(Marshal.GetLastWin32Error()).Trim();
                        string message = StringExtensions.FormatWith(StringTable.Message016, temporaryPath, errorText);
                        request.Errors.Add(message);
                    }
                }
            }
        }
        finally
        {
            group.TargetFile.RefreshStats(false);
            group.FilesToReplace.ForEach(delegate(IFileEntry file)
            {
                file.RefreshStats(true);
            });
            Progress.ClearThreadMessage();
        }
    }

    /// <summary>
    /// Replaces each marked file of the whole candidate group with a symbolic link to the group's
    /// first kept file. Each marked file is unmarked and ticked before any check, so it is tried at
    /// most once, even when this runs again for a second target of the same group. The loop ends
    /// for the group when SearchSettings.Instance.PendingSavings is zero or less, or on
    /// cancellation.
    /// </summary>
    private void ReplaceWithSymbolicLinks(GroupRequest request, Candidate group)
    {
        // The first IsKept file is the link target for the whole group. Without one, marked files are
        // unmarked and passed over.
        IFileEntry referenceFile = group.FirstOrDefault(file => file.IsKept);
        foreach (IFileEntry item in group)
        {
            if (item.IsMarked)
            {
                item.IsMarked = false;
                Progress.Timing.Increment();
                // Checked before each file. Once it is not positive, the message is added and the
                // remaining files of the group stay marked.
                if (SearchSettings.Instance.PendingSavings <= 0)
                {
                    request.Errors.Add(StringTable.Message124);
                    break;
                }

                // Any exception in the steps below is added to request.Errors, and the loop goes
                // on with the next item.
                try
                {
                    if (referenceFile == null)
                    {
                        continue;
                    }
                    if (Progress.Completed)
                    {
                        break;
                    }
                    // IsSymbolicLink is set below on entries this class has turned into links. A reference
                    // carrying it is not linked to, and neither is an item or reference without
                    // HasValidKey.
                    if (!item.HasValidKey || !referenceFile.HasValidKey || referenceFile.IsSymbolicLink)
                    {
                        continue;
                    }
                    string path = FilePath.ToText(item.NormalizedPath);
                    AppLog.TraceFormat(ResourceLookup.GetString(1003), path, referenceFile.NormalizedPath);
                    Progress.AddThreadMessage(path, null, null, null, null);
                    if (HasAccessMismatch(request, item, referenceFile))
                    {
                        continue;
                    }
                    // Attributes here come from disk, not from the entry's IsReadOnly and IsSystem
                    // flags as in the hard-link path.
                    FileAttributes fileAttributes = FileAttributeHelper.GetAttributes(path);
                    if ((fileAttributes & (FileAttributes.ReadOnly | FileAttributes.System)) != 0)
                    {
                        AppLog.TraceFormat(ResourceLookup.GetString(996), path);
                        FileAttributeHelper.SetAttributes(path, FileAttributes.Normal);
                    }
                    // The error text is read from the last Win32 error. The saved attributes are
                    // restored only when they had been cleared above.
                    if (item.IsWriteDenied)
                    {
                        string errorText = ArchiveReader.GetErrorText(Marshal.GetLastWin32Error()).Trim();
                        if ((fileAttributes & (FileAttributes.ReadOnly | FileAttributes.System)) != 0)
                        {
                            FileAttributeHelper.SetAttributes(path, fileAttributes);
                        }
                        string message = StringExtensions.FormatWith(StringTable.Message015, path, errorText);
                        request.Errors.Add(message);
                        continue;
                    }
                    // Counted before the rename, so a failed link still counts as handled.
                    request.Statistics.HandledFiles.Increment();
                    // The size is taken before the entry is overwritten from the reference below.
                    // It becomes the saved bytes once the temporary copy is deleted.
                    long size = item.SizeOnDisk;
                    string temporaryPath = GetTemporaryFileName(item.Folder, item.Name);
                    AppLog.TraceFormat(ResourceLookup.GetString(997), path, temporaryPath);
                    FileAttributeHelper.Move(path, temporaryPath);
                    bool linked = false;
                    string linkError = null;
                    try
                    {
                        AppLog.TraceFormat(ResourceLookup.GetString(1004), path, referenceFile.NormalizedPath);
                        // The link path points at the reference's normalized path. Any exception
                        // is caught so its message can be reported and the rename reversed.
                        linked = ArchiveReader.CreateSymbolicLink(path, FilePath.ToText(referenceFile.NormalizedPath), true);
                    }
                    catch (Exception ex)
                    {
                        linkError = ex.Message;
                    }
                    if (linked)
                    {
                        AppLog.TraceFormat(ResourceLookup.GetString(1005), path);
                        // The final path is checked only for the log. A link whose final path does
                        // not exist is logged as an error but still counted and kept.
                        string directoryPath = ArchiveReader.GetFinalPathName(path);
                        if (FileAttributeHelper.Exists(directoryPath))
                        {
                            AppLog.TraceFormat(ResourceLookup.GetString(1006), directoryPath);
                        }
                        else
                        {
                            string linkTarget = ArchiveReader.GetLinkTarget(path);
                            AppLog.LogError(ResourceLookup.GetString(1007) + directoryPath + ResourceLookup.GetString(1008) + linkTarget + ResourceLookup.GetString(1009));
                        }

                        // ReportedSavings rises by one for each link created.
                        SearchSettings.Instance.ReportedSavings++;
                        referenceFile.ReadFileId();
                        FileOperationLogExtensions.AddEntry(request.Completed, FileOperation.SymbolicLink, FilePath.ToText(item.Path), FilePath.ToText(referenceFile.Path));
                        // Every entry sharing the item's key takes the reference's stats and LinkId
                        // and gets IsSymbolicLink set, which BreakLinks reads as a symbolic link.
                        foreach (IFileEntry linkedFile in group.Where(file => item.HasSameKey(file)).ToList())
                        {
                            linkedFile.ResetCache();
                            linkedFile.CopyFrom(referenceFile);
                            linkedFile.LinkId = referenceFile.LinkId;
                            linkedFile.IsSymbolicLink = true;
                            linkedFile.RefreshStats(true);
                        }
                    }
                    else
                    {
                        // linkError stays null when CreateSymbolicLink returned false without
                        // throwing.
                        AppLog.TraceFormat(ResourceLookup.GetString(1010), linkError, temporaryPath, path);
                        FileAttributeHelper.Move(temporaryPath, path);
                        string message = StringExtensions.FormatWith(StringTable.Message015, path, linkError);
                        request.Errors.Add(message);
                        // The file is back under its own name: nothing to delete or count.
                        continue;
                    }
                    try
                    {
                        AppLog.TraceFormat(ResourceLookup.GetString(1001), temporaryPath);
                        FileAttributeHelper.DeleteFile(temporaryPath);
                        // Link counters and saved bytes grow only once the temporary copy is gone.
                        request.Statistics.SymbolicLinkedFiles.Increment();
                        request.Statistics.SymbolicLinkSavedBytes.Add(size);
                    }
                    catch (Exception)
                    {
                        AppLog.TraceMessage(ResourceLookup.GetString(1002));
                        if (ArchiveReader.PathExists(temporaryPath))
                        {
                            string message = StringExtensions.FormatWith(StringTable.Message042, path) + " " + StringExtensions.FormatWith(StringTable.Message043, Path.GetFileName(temporaryPath));
                            request.Errors.Add(message);
                        }
                        else
                        {
                            string errorText = ArchiveReader.GetErrorText(Marshal.GetLastWin32Error()).Trim();
                            string message = StringExtensions.FormatWith(StringTable.Message016, temporaryPath, errorText);
                            request.Errors.Add(message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    request.Errors.Add(ex.Message);
                }
            }
        }
    }

    /// <summary>
    /// Breaks the hard or symbolic links of marked files, group by group. Each such file becomes an
    /// independent copy through BreakLinks. The parallel scope is always ended in the finally, and
    /// the per-thread messages are cleared.
    /// </summary>
    public void ProcessGroupsInParallel(GroupRequest request)
    {
        AppLog.TraceMessage(ResourceLookup.GetString(1011));
        List<Candidate> groups = request.Groups;
        // Counts marked files before any are cleared. BreakLinks ticks once for each marked file
        // it reaches.
        int total = EnumerableExtensions.FlattenLists<IFileEntry>(groups).Count(file => file.IsMarked);
        Progress.Count = total;
        Progress.Timing.Reset();
        // With 8 marked files the increment is 12.5, so each tick adds 12.5 percent.
        float increment = 100f / (float)total;
        int degree = request.FileScanner.Profile.ActiveThreads;
        // Groups with any file whose parent has GetRoot().IsSolidState run in parallel when degree > 1. The
        // others run one by one afterwards.
        List<Candidate> parallelGroups = groups.Where(candidate =>
        {
            if (degree > 1)
            {
                return candidate.Any(file => file.Folder.GetRoot().IsSolidState);
            }
            return false;
        }).ToList();
        List<Candidate> sequentialGroups = groups.Except(parallelGroups).ToList();
        try
        {
            ParallelScope.BeginOperation();
            ParallelOptions options = new ParallelOptions
            {
                MaxDegreeOfParallelism = degree
            };
            Parallel.ForEach(parallelGroups, options, delegate (Candidate candidate, ParallelLoopState loopState)
            {
                if (Progress.Completed)
                {
                    loopState.Stop();
                }
                else
                {
                    BreakLinks(request, increment, candidate);
                }
            });
            foreach (Candidate item in sequentialGroups)
            {
                if (Progress.Completed)
                {
                    break;
                }
                BreakLinks(request, increment, item);
            }
        }
        finally
        {
            ParallelScope.EndOperation(TimeSpan.FromSeconds(5.0));
            AppLog.TraceMessage(ResourceLookup.GetString(1012));
            Progress.ClearThreadMessage();
        }
    }

    /// <summary>
    /// Makes each marked file in the group stand alone. For a symbolic link, or a file with more
    /// than one hard link, the path is renamed to a temporary name and its content copied back
    /// under the original name. Entries sharing the key are then updated from the new copy, and
    /// entries that were linked to it are refreshed. Any exception for one file is recorded and the
    /// loop goes on with the next file. Cancellation ends the group after the current tick.
    /// </summary>
    private void BreakLinks(GroupRequest request, float increment, Candidate group)
    {
        for (int i = 0; i < group.Count; i++)
        {
            IFileEntry file = group[i];
            if (!file.IsMarked)
            {
                continue;
            }
            // IsMarked is cleared first, so the file is handled once even if a later step throws.
            file.IsMarked = false;
            try
            {
                Progress.Timing.Increment();
                if (Progress.Completed)
                {
                    break;
                }
                if (!file.HasValidKey)
                {
                    continue;
                }
                bool isSymbolicLink = file.IsSymbolicLink;
                // More than one link means a hard link. A plain file with neither kind of link is
                // logged and left alone.
                bool isHardLink = file.GetLinkCount() > 1;
                if (!isSymbolicLink && !isHardLink)
                {
                    AppLog.TraceMessage(ResourceLookup.GetString(1013));
                    continue;
                }
                string path = FilePath.ToText(file.NormalizedPath);
                bool attributesChanged = false;
                FileAttributes fileAttributes = FileAttributeHelper.GetAttributes(path);
                if ((fileAttributes & (FileAttributes.ReadOnly | FileAttributes.System)) != 0)
                {
                    FileAttributeHelper.SetAttributes(path, FileAttributes.Normal);
                    attributesChanged = true;
                }
                // Here the saved attributes are restored whenever they differ from Normal, whether
                // or not they were changed above.
                if (file.IsWriteDenied)
                {
                    string errorText = ArchiveReader.GetErrorText(Marshal.GetLastWin32Error()).Trim();
                    string message = StringExtensions.FormatWith(StringTable.Message016, path, errorText);
                    request.Errors.Add(message);
                    if (fileAttributes != FileAttributes.Normal)
                    {
                        FileAttributeHelper.SetAttributes(path, fileAttributes);
                    }

                    continue;
                }
                Progress.AddThreadMessage(path, null, null, null, null);
                Progress.SetPercent(Progress.Timing.Value * increment);
                // Only the entry directly before this one is compared. A same-key entry elsewhere
                // in the group is copied again.
                if (i > 0 && file.HasSameKey(group[i - 1]))
                {
                    continue;
                }
                AppLog.TraceFormat(ResourceLookup.GetString(1014), path);
                request.Statistics.HandledFiles.Increment();
                string temporaryPath = GetTemporaryFileName(file.Folder, file.Name);
                AppLog.TraceFormat(ResourceLookup.GetString(1015), path, temporaryPath);
                // The path is renamed to a temporary name, and Copy rebuilds the path from it. On
                // failure the rename is reversed and the exception is rethrown to the outer catch,
                // which records it.
                FileAttributeHelper.Move(path, temporaryPath);
                try
                {
                    AppLog.TraceFormat(ResourceLookup.GetString(1016), temporaryPath, path);
                    FileAttributeHelper.Copy(temporaryPath, path);
                }
                catch (Exception)
                {
                    AppLog.TraceFormat(ResourceLookup.GetString(1017), temporaryPath, path);
                    FileAttributeHelper.Move(temporaryPath, path);
                    throw;
                }

                // Entries linked to this file are collected before its cache is reset, so they can
                // be refreshed once the work is done.
                List<IFileEntry> replacedFiles = group.Where(other => !MiscExtensions.IsSameReference(file, other) && other.IsLinkedTo(file)).ToList();
                file.ResetCache();
                // Same-key entries take the new copy's data and are unmarked, so later iterations
                // skip them.
                foreach (IFileEntry linkedFile in group.Where(other => file.HasSameKey(other)))
                {
                    linkedFile.RefreshStats(false);
                    linkedFile.CopyFrom(file);
                    linkedFile.IsMarked = false;
                }
                FileOperation operation = FileOperation.BreakHardLink;
                // IsSymbolicLink is read again after the copy, and the log kind comes from this
                // value. The statistics below use the values captured before the copy.
                if (file.IsSymbolicLink)
                {
                    operation = FileOperation.BreakSymbolicLink;
                }

                FileOperationLogExtensions.AddEntry(request.Completed, operation, FilePath.ToText(file.Path));
                if (attributesChanged)
                {
                    FileAttributeHelper.SetAttributes(path, fileAttributes);
                }

                file.RefreshStats(true);
                if (isHardLink)
                {
                    request.Statistics.BrokenHardLinks.Increment();
                    // Saved bytes shrink by the new copy's size on disk, read after the stats
                    // refresh. A 4096-byte copy subtracts 4096.
                    request.Statistics.HardLinkSavedBytes.Add(-file.SizeOnDisk);
                }
                else if (isSymbolicLink)
                {
                    request.Statistics.BrokenSymbolicLinks.Increment();
                    request.Statistics.SymbolicLinkSavedBytes.Add(-file.SizeOnDisk);
                }

                try
                {
                    FileAttributeHelper.DeleteFile(temporaryPath);
                }
                catch (Exception)
                {
                    if (ArchiveReader.PathExists(temporaryPath))
                    {
                        string message = StringExtensions.FormatWith(StringTable.Message042, path) + " " + StringExtensions.FormatWith(StringTable.Message043, Path.GetFileName(temporaryPath));
                        request.Errors.Add(message);
                    }
                    else
                    {
                        string errorText = ArchiveReader.GetErrorText(Marshal.GetLastWin32Error()).Trim();
                        string message = StringExtensions.FormatWith(StringTable.Message016, temporaryPath, errorText);
                        request.Errors.Add(message);
                    }
                }
                foreach (IFileEntry replacedFile in replacedFiles)
                {
                    replacedFile.RefreshStats(false);
                }
            }
            catch (Exception ex)
            {
                request.Errors.Add(ex.Message);
            }
        }
    }

    /// <summary>
    /// Moves each file in request.Pairs to its paired target path, one at a time, creating target
    /// folders as needed. An existing target is skipped unless KeepBoth is set, in which case a
    /// numbered free name is used. After a successful move the entry is pointed at its new folder
    /// and name. With Overwrite set, source folders emptied by the move are removed up to the
    /// source root. Errors are recorded per pair, and the loop goes on until cancellation.
    /// </summary>
    public void CopyFilesToTarget(RenameRequest request)
    {
        // An empty list returns before any log line or progress change.
        if (request.Pairs.Count == 0)
        {
            return;
        }
        AppLog.TraceMessage(ResourceLookup.GetString(1018));
        // Returning Cancel stops the running copy once the operation is cancelled, and Continue lets it go
        // on. Level is the percentage of the current file, so 750 of 3000 bytes gives 25.
        ArchiveReader.MoveProgressCallback progressCallback = delegate (long total, long transferred, long streamSize, long streamTransferred, uint streamNumber, ArchiveReader.MoveProgressReason reason, nint sourceHandle, nint destinationHandle, nint data)
        {
            if (Progress.Completed)
            {
                return ArchiveReader.MoveProgressResult.Cancel;
            }
            if (total > 0)
            {
                Progress.Level = (int)(transferred * 100 / total);
            }
            return ArchiveReader.MoveProgressResult.Continue;
        };
        // Each pair is worth this share of the percentage: 8 pairs give 12.5.
        float step = 100f / (float)request.Pairs.Count;
        float percent = 0f;
        Progress.Count = request.Pairs.Count;
        Progress.Timing.Reset();
        // Caches folder nodes by path, so files moved into one folder share a single
        // GetOrAddDirectory lookup.
        ConcurrentDictionary<string, DirectoryNode> directoryCache = new ConcurrentDictionary<string, DirectoryNode>();
        try
        {
            ParallelScope.BeginOperation();
            for (int i = 0; i < request.Pairs.Count && !Progress.Completed; i++)
            {
                try
                {
                    IFileEntry file = request.Pairs[i].Key;
                    string targetPath = request.Pairs[i].Value;
                    // A continue inside the try also skips the progress update at the end of the
                    // loop body, so skipped pairs do not advance the percentage.
                    if (file == null || StringExtensions.IsNullOrEmpty(targetPath))
                    {
                        continue;
                    }
                    string targetDirectory = FilePath.GetParentPath(targetPath, false);
                    // A target path with no parent part is passed over entirely: nothing is moved
                    // and no error is recorded.
                    if (StringExtensions.HasValue(targetDirectory))
                    {
                        if (!DirectoryHelper.Exists(targetDirectory))
                        {
                            AppLog.TraceFormat(ResourceLookup.GetString(1019), targetDirectory);
                            DirectoryHelper.Create(targetDirectory);
                        }
                        if (FileAttributeHelper.Exists(targetPath))
                        {
                            // Without KeepBoth an existing target is left untouched and the source
                            // stays where it is.
                            if (!request.KeepBoth)
                            {
                                continue;
                            }
                            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(targetPath);
                            string extension = Path.GetExtension(targetPath);
                            string parentDirectory = FilePath.GetParentPath(targetPath, false);
                            int copyNumber = 1;
                            string uniqueFileName = FilePath.CombinePaths(parentDirectory, string.Format(ResourceLookup.GetString(1020), fileNameWithoutExtension, copyNumber, extension));
                            // Numbering starts at 1 and rises until a name is free: if copies 1
                            // and 2 exist, number 3 is used.
                            while (FileAttributeHelper.Exists(uniqueFileName))
                            {
                                copyNumber++;
                                uniqueFileName = FilePath.CombinePaths(parentDirectory, string.Format(ResourceLookup.GetString(1020), fileNameWithoutExtension, copyNumber, extension));
                            }
                            targetPath = uniqueFileName;
                        }

                        string sourcePath = FilePath.ToText(file.Path);
                        Progress.SetMessageArgs(StringTable.Message050, sourcePath, targetPath, null, null);
                        request.Statistics.HandledFiles.Increment();
                        AppLog.TraceFormat(ResourceLookup.GetString(1021), sourcePath, targetPath);
                        if (!ArchiveReader.MoveWithProgress(sourcePath, targetPath, progressCallback, IntPtr.Zero, ArchiveReader.MoveOptions.CopyAllowed))
                        {
                            // On a failed move the error names the file and the target, and the
                            // entry keeps its old folder and name.
                            string errorText = ArchiveReader.GetErrorText(Marshal.GetLastWin32Error()).Trim();
                            errorText = StringExtensions.FormatWith(StringTable.Message052, errorText, file, targetPath);
                            AppLog.LogError(errorText);
                            request.Errors.Add(errorText);
                        }
                        else
                        {
                            AppLog.TraceMessage(ResourceLookup.GetString(1022));
                            FileOperationLogExtensions.AddEntry(request.Completed, FileOperation.Move, sourcePath, targetPath);
                            request.Statistics.MovedFiles.Increment();
                            // targetDirectory is the target's parent, computed before any KeepBoth
                            // rename. The new name only changes the file name, so the parent is
                            // still correct.
                            DirectoryNode node = directoryCache.GetOrAdd(targetDirectory, directoryPath => DirectoryTree.Instance.GetOrAddDirectory(directoryPath));
                            file.Folder = node;
                            file.Name = FilePath.GetLastSegment(targetPath);
                            file.IsMarked = false;
                            // Cleanup runs only after a successful move and only with Overwrite
                            // set. Any exception in it is swallowed by the empty catch.
                            if (request.Overwrite)
                            {
                                try
                                {
                                    // Cuts as many characters from the end of the source path as
                                    // the target path adds to TargetPath. With TargetPath C:\T (4
                                    // chars) and target C:\T\a\f.txt (12 chars) the suffix is 8,
                                    // so source D:\S\a\f.txt yields the root D:\S.
                                    int suffixLength = targetPath.Length - request.TargetPath.Length;
                                    string sourceRoot = sourcePath.Substring(0, sourcePath.Length - suffixLength);
                                    string directory = FilePath.EnsureTrailingSeparator(FilePath.GetParentPath(sourcePath, false));
                                    // Climbs from the file's old folder while the folder is at
                                    // least as long as the root. The root itself, such as D:\S\
                                    // against D:\S, can therefore be removed when empty, but
                                    // nothing above it.
                                    while (sourceRoot.Length <= directory.Length && Directory.Exists(directory) && !DirectoryHelper.HasEntries(directory))
                                    {
                                        DirectoryHelper.Delete(directory);
                                        string parent = FilePath.EnsureTrailingSeparator(FilePath.GetParentPath(directory, false));
                                        // Stops when the parent equals the folder, where the walk
                                        // cannot climb further.
                                        if (parent == directory)
                                        {
                                            break;
                                        }

                                        directory = parent;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    request.Errors.Add(ex.Message);
                }
                // Progress advances for moved, failed and skipped-by-existence pairs alike.
                percent += step;
                Progress.Timing.Increment();
                Progress.Percent = percent;
            }
        }
        finally
        {
            ParallelScope.EndOperation(TimeSpan.FromSeconds(5.0));
            AppLog.TraceMessage(ResourceLookup.GetString(1023));
        }
    }

    /// <summary>
    /// Compresses marked files of the groups on disk, either with ArchiveReader.SetCompression or
    /// with an external tool run as a hidden process. With checkExtensions set, small files,
    /// excluded extensions and files estimated to compress poorly are logged as SkipCompression and
    /// unmarked instead. Each compressed file adds its drop in size on disk to statistics. Entries
    /// sharing its LinkId are refreshed and unmarked with it. The parallel scope is always ended
    /// and the thread list cleared in the finally.
    /// </summary>
    public void OverwriteGroupFiles(List<Candidate> groups, bool checkExtensions, bool useExternalTool, ScanEngine settings, FileOperationLog completed, UsageSummary statistics)
    {
        AppLog.TraceMessage(ResourceLookup.GetString(1024));
        int total = EnumerableExtensions.FlattenLists<IFileEntry>(groups).Count(file => file.IsMarked);
        Progress.Count = total;
        Progress.Timing.Reset();
        float progressStep = 100f / (float)total;
        string[] extensions = EmptyArray<string>.Empty;
        if (checkExtensions)
        {
            // Entries that are empty, longer than 15 characters or starting with ';' are dropped.
            // The rest get a leading dot if they lack one, so "zip" becomes ".zip".
            extensions = (from s in SearchSettings.Instance.ExcludedExtensions
                          where s.Length > 0 && s.Length <= 15 && s.FirstOrDefault() != ';'
                          select s).Select<string, string>(delegate (string s)
                          {
                              if (s.FirstOrDefault() != '.')
                              {
                                  return "." + s;
                              }
                              return s;
                          }).ToArray();
        }
        try
        {
            object syncLock = new object();
            ParallelScope.BeginOperation();
            // Only groups holding a marked file whose stats are not yet loaded are processed at
            // all.
            List<Candidate> pendingGroups = groups.Where(candidate => candidate.Any(file => file.IsMarked && !file.StatsLoaded)).ToList();
            bool hasParallelDrive = EnumerableExtensions.FlattenLists<IFileEntry>(pendingGroups).Any(file => file.VolumeNode.IsSolidState);
            int degree = settings.Profile.ActiveThreads;
            // More than one thread is used only when at least one pending file has VolumeNode.IsSolidState.
            // Otherwise the degree is 1 and the lock is never taken.
            degree = hasParallelDrive ? degree : 1;
            ParallelOptions options = new ParallelOptions
            {
                MaxDegreeOfParallelism = degree
            };
            Parallel.ForEach(pendingGroups, options, delegate (Candidate candidate, ParallelLoopState loopState)
            {
                // Entries with StatsLoaded or IsInArchive are never compressed here.
                foreach (IFileEntry file in candidate.Where(entry => entry.IsMarked && !entry.StatsLoaded && !entry.IsInArchive))
                {
                    if (Progress.Completed)
                    {
                        loopState.Stop();
                        return;
                    }
                    bool lockTaken = false;
                    // The tick comes before the skip checks, so skipped files also count toward
                    // progress.
                    Progress.Timing.Increment();
                    Progress.Percent = Progress.Timing.Value * progressStep;
                    DirectoryNode drive = file.ParentFolder.GetRoot();
                    long clusterSize = drive.ClusterSize;
                    string path = FilePath.ToText(file.Path);
                    // On a multi-threaded run, files on a drive without IsSolidState are handled one at a
                    // time under syncLock while files on IsSolidState drives go on in parallel.
                    if (degree > 1 && !drive.IsSolidState)
                    {
                        Monitor.Enter(syncLock, ref lockTaken);
                    }

                    try
                    {
                        Progress.AddThreadMessage(path, null, null, null, null);
                        if (checkExtensions)
                        {
                            // A file no larger than one cluster is skipped: with 4096-byte
                            // clusters a 4000-byte file is never compressed. An extension match is
                            // case-insensitive.
                            bool skip = file.ContentLength <= clusterSize || extensions.Any(extension => path.EndsWith(extension, StringComparison.OrdinalIgnoreCase));
                            if (!skip)
                            {
                                // The estimate is scaled to percent: a ratio of 0.8 gives 80,
                                // which is skipped when HistoryLimit is 80 or less. A null
                                // estimate compares false, so the file is still compressed.
                                double? ratio = EstimateCompressionRatio(path, clusterSize) * 100;
                                skip = ratio >= SearchSettings.Instance.HistoryLimit;
                            }
                            if (skip)
                            {
                                FileOperationLogExtensions.AddEntry(completed, FileOperation.SkipCompression, path);
                                file.CompressionSkipped = true;
                                file.IsMarked = false;
                                continue;
                            }
                        }
                        long sizeBefore = file.SizeOnDisk;
                        AppLog.TraceFormat(ResourceLookup.GetString(2092), path);
                        statistics.HandledFiles.Increment();
                        bool compressed = false;
                        if (!useExternalTool)
                        {
                            compressed = ArchiveReader.SetCompression(path, true);
                        }
                        else
                        {
                            try
                            {
                                string arguments = ResourceLookup.GetString(2093);
                                string fileExtension = file.Extension;
                                // Two extensions taken from resource text get the other argument
                                // set.
                                if (fileExtension == ResourceLookup.GetString(186) || fileExtension == ResourceLookup.GetString(69))
                                {
                                    arguments = ResourceLookup.GetString(2094);
                                }

                                // Quote characters are removed from the path before it is wrapped
                                // in quotes, so it stays a single argument.
                                arguments = arguments + ResourceLookup.GetString(66) + path.Replace("\"", string.Empty) + "\"";
                                Encoding encoding = Encoding.Default;
                                try
                                {
                                    // The tool's output is read in the current culture's OEM code
                                    // page. If that encoding cannot be obtained, Encoding.Default
                                    // stays and the failure is logged.
                                    encoding = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.OEMCodePage);
                                }
                                catch (Exception ex)
                                {
                                    AppLog.LogError(ex, ResourceLookup.GetString(2095));
                                }

                                AppLog.Info(string.Concat(ResourceLookup.GetString(2096), arguments));
                                using Process process = Process.Start(new ProcessStartInfo(ResourceLookup.GetString(2097), arguments)
                                {
                                    RedirectStandardOutput = true,
                                    RedirectStandardError = true,
                                    UseShellExecute = false,
                                    CreateNoWindow = true,
                                    WindowStyle = ProcessWindowStyle.Hidden,
                                    StandardOutputEncoding = encoding,
                                    StandardErrorEncoding = encoding
                                });
                                // Both pipes are drained before the wait, so a tool that writes
                                // much cannot block on a full pipe; the error output is dropped.
                                process?.BeginErrorReadLine();
                                string output = process?.StandardOutput.ReadToEnd();
                                process?.WaitForExit();
                                // With a null process the comparison is false, so the file counts
                                // as not compressed.
                                compressed = (process?.ExitCode == 0);
                                AppLog.Info(string.Format(ResourceLookup.GetString(2098), process?.ExitCode));
                                AppLog.TraceFormat(ResourceLookup.GetString(264), output);
                            }
                            catch (Exception ex)
                            {
                                AppLog.LogError(ex, ResourceLookup.GetString(2095));
                            }
                        }
                        if (compressed)
                        {
                            AppLog.TraceFormat(ResourceLookup.GetString(2099), path);
                            // Stats are re-read from disk so SizeOnDisk reflects the compressed
                            // size.
                            file.RefreshStats(true);

                            file.IsMarked = false;
                            // When extension checking is on and SizeOnDisk is still at least ContentLength, SetCompression is
                            // called again with false and the stats are re-read before counting.
                            if (checkExtensions && file.SizeOnDisk >= file.ContentLength)
                            {
                                ArchiveReader.SetCompression(path, false);
                                file.RefreshStats(true);
                            }

                            // Only a positive LinkId ties this entry to others in the candidate.
                            // Those entries share the data, so they are refreshed and unmarked
                            // too.
                            if (file.LinkId > 0)
                            {
                                foreach (IFileEntry linkedFile in candidate.Where(other => other.LinkId == file.LinkId))
                                {
                                    linkedFile.RefreshStats(true);
                                    linkedFile.IsMarked = false;
                                }
                            }
                            // The saving is the drop in SizeOnDisk between the values read before and
                            // after compression.
                            statistics.CompressionSavedBytes.Add(sizeBefore - file.SizeOnDisk);
                            // Example: 10000 bytes before and 4096 after add 5904 saved bytes. The
                            // count rises even when the drop is zero or negative.
                            statistics.CompressedFiles.Increment();
                            FileOperationLogExtensions.AddEntry(completed, FileOperation.Compress, path);
                        }
                    }
                    finally
                    {
                        if (lockTaken)
                        {
                            Monitor.Exit(syncLock);
                        }
                    }
                }
            });
        }
        finally
        {
            ParallelScope.EndOperation(TimeSpan.FromSeconds(5.0));
            AppLog.TraceMessage(ResourceLookup.GetString(1025));
            Progress.ClearThreads();
        }
    }

    /// <summary>
    /// Tells whether file and reference differ in access rules in a way the request does not allow.
    /// It returns false at once when CheckAttributes is off. It also returns false, after logging,
    /// if reading or comparing the rules throws. A true result means the pair was added to
    /// Collisions and the caller skips the file.
    /// </summary>
    private static bool HasAccessMismatch(GroupRequest request, IFileEntry file, IFileEntry reference)
    {
        if (!request.CheckAttributes)
        {
            return false;
        }
        try
        {
            IList<AccessRuleSummary> fileRules = AccessRuleExtensions.GetCachedAccessRules(file, true);
            IList<AccessRuleSummary> referenceRules = AccessRuleExtensions.GetCachedAccessRules(reference, true);
            // Rules must match one for one. The counts must be equal, and each file rule needs a
            // matching reference rule with the same allow and deny flags and equal deny rights.
            // The file's allow rights must also all lie within the reference's. Example: file
            // allow Read against reference allow Read|Write passes; the reverse fails.
            bool matches = fileRules.Count == referenceRules.Count;
            for (int i = 0; i < fileRules.Count && matches; i++)
            {
                AccessRuleSummary rule = fileRules[i];
                AccessRuleSummary match = AccessRuleExtensions.FindMatchingRule(referenceRules, rule);
                matches = ((match != null) && rule.HasAllow == match.HasAllow && (rule.AllowRights & match.AllowRights) == rule.AllowRights && rule.HasDeny == match.HasDeny &&
                        rule.DenyRights == match.DenyRights);
            }
            if (!matches)
            {
                AppLog.TraceFormat(ResourceLookup.GetString(1026), file, reference);
                bool allowed = false;
                // A mismatch passes only through Restrictions keyed by the file's NormalizedPath text: CopyAccessRules if
                // copying the rules succeeds, LinkAsIs as it is. Otherwise the pair (reference, file)
                // goes to Collisions and the file is skipped.
                if (request.Restrictions != null && request.Restrictions.ContainsKey(FilePath.ToText(file.NormalizedPath)))
                {
                    AccessRuleChoice restriction = request.Restrictions[FilePath.ToText(file.NormalizedPath)];
                    // Reference is passed as the target and file as the source, so the file's
                    // rules are added to the reference. If that copy fails, the mismatch stands
                    // and the pair is recorded.
                    if (restriction == AccessRuleChoice.CopyAccessRules && TryCopyAccessRules(reference, file, request))
                    {
                        allowed = true;
                    }
                    else if (restriction == AccessRuleChoice.LinkAsIs)
                    {
                        allowed = true;
                    }
                }
                if (!allowed)
                {
                    request.Collisions.Add(new MutablePair<IFileEntry, IFileEntry>(reference, file));
                    return true;
                }
            }
        }
        catch (Exception ex)
        {
            AppLog.LogError(ex, ResourceLookup.GetString(1027));
        }
        return false;
    }

    /// <summary>
    /// Replaces a set of paths that makes up the whole content of its parent folder with that
    /// folder's path, in the form GetParentPath returns it. Example: if folder A holds only x and y
    /// and both are listed, they become A. Passes repeat while a folder kept in this pass is the
    /// parent of one just collapsed, since that folder may now be fully listed. Folders for which
    /// IsMountPoint holds are never collapsed into.
    /// </summary>
    private static List<string> CollapseEmptyDirectories(List<string> paths)
    {
        HashSet<string> parents;
        List<string> keptDirectories;
        bool repeat;
        parents = new HashSet<string>();
        keptDirectories = new List<string>();
        do
        {
            repeat = false;
            parents.Clear();
            keptDirectories.Clear();
            // Starts as the very same list, so the reference check below shows whether any folder
            // was collapsed in this pass.
            IEnumerable<string> result = paths;
            foreach (IGrouping<string, string> item in paths.GroupBy(path => FilePath.GetParentPath(path, true)))
            {
                string directory = item.Key;
                // Parents for which IsMountPoint holds are never collapsed into.
                if (ArchiveReader.IsMountPoint(directory))
                {
                    continue;
                }
                List<string> children = item.ToList();
                // Entries of the folder not among the listed children, compared
                // case-insensitively. An empty rest means every entry of the folder is being
                // recycled.
                if (EnumerableExtensions.IsNullOrEmpty(DirectoryHelper.GetEntries(directory).Except(children, StringComparer.OrdinalIgnoreCase)))
                {
                    result = result.Except(children);
                    result = EnumerableExtensions.AppendItem(result, directory);
                    string parent = FilePath.GetParentPath(directory, true);
                    if (parent != directory)
                    {
                        parents.Add(parent);
                    }
                }
                else
                {
                    keptDirectories.Add(directory);
                }
            }
            if (!MiscExtensions.IsSameReference(result, paths))
            {
                paths = result.ToList();
                // Repeats only when some parent of a collapsed folder was itself kept in this
                // pass, since it now holds a new listed path.
                repeat = keptDirectories.Any(parents.Contains);
            }
        } while (repeat);
        return paths;
    }

    /// <summary>
    /// Adds the source's access rules to the target's FileSecurity. An identity missing from the
    /// target gets the source's allow and deny rules. An identity present gets the allow rule when
    /// the target has no allow rule or lacks some of the source's allow rights; its deny rules are
    /// left as they are. The security is written back only if something changed. On any exception
    /// it records an error and returns false.
    /// </summary>
    private static bool TryCopyAccessRules(IFileEntry target, IFileEntry source, GroupRequest request)
    {
        try
        {
            AppLog.TraceFormat(ResourceLookup.GetString(1028), source, target);
            bool changed = false;
            FileSecurity fileSecurity = AccessRuleExtensions.GetFileSecurity(target);
            IList<AccessRuleSummary> targetRules = AccessRuleExtensions.GetCachedAccessRules(target, true);
            foreach (AccessRuleSummary rule in AccessRuleExtensions.GetCachedAccessRules(source, true))
            {
                AccessRuleSummary match = AccessRuleExtensions.FindMatchingRule(targetRules, rule);
                if (match == null)
                {
                    if (rule.HasAllow)
                    {
                        FileSystemAccessRule allowRule = new FileSystemAccessRule(rule.Identity, rule.AllowRights, AccessControlType.Allow);
                        fileSecurity.SetAccessRule(allowRule);
                        changed = true;
                    }
                    if (rule.HasDeny)
                    {
                        FileSystemAccessRule denyRule = new FileSystemAccessRule(rule.Identity, rule.DenyRights, AccessControlType.Deny);
                        fileSecurity.SetAccessRule(denyRule);
                        changed = true;
                    }
                    continue;
                }
                // Example: source allow Read|Write against target allow Read gives
                // (Read|Write)|Read, which differs from Read, so the rule is set.
                if (rule.HasAllow && (!match.HasAllow || (rule.AllowRights | match.AllowRights) != match.AllowRights))
                {
                    FileSystemAccessRule allowRule = new FileSystemAccessRule(rule.Identity, rule.AllowRights, AccessControlType.Allow);
                    fileSecurity.SetAccessRule(allowRule);
                    changed = true;
                }
            }
            if (changed)
            {
                AccessRuleExtensions.SetFileSecurity(target, fileSecurity);
            }
            return true;
        }
        catch (Exception ex)
        {
            string message = StringExtensions.FormatWith(StringTable.Message073, target.Path) + " " + ex.Message;
            request.Errors.Add(message);
        }
        return false;
    }

    /// <summary>
    /// Estimates how well a file compresses by deflating its content or samples of it. Files under
    /// 163840 bytes are compressed whole, and the ratio compares sizes rounded up to whole
    /// clusters. Larger files are sampled in 32768-byte chunks spread over the file. Any exception
    /// makes the method return null.
    /// </summary>
    private static double? EstimateCompressionRatio(string path, long clusterSize)
    {
        try
        {
            AppLog.TraceFormat(ResourceLookup.GetString(1029), path);
            long compressedLength = 0L;
            using (FileStream fileStream = FileOpener.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                if (fileStream.Length < 163840)
                {
                    int length = (int)fileStream.Length;
                    // Rent can return a larger array, so only the first length bytes are
                    // compressed.
                    byte[] buffer = ArrayPool<byte>.Shared.Rent(length);
                    int readLength = StreamExtensions.ReadFully(fileStream, buffer, length);
                    compressedLength = GetCompressedLength(buffer, length);
                    // Both sizes are rounded up to whole clusters: with 4096-byte clusters, 5000
                    // bytes read and 3000 compressed give 8192 and 4096, a ratio of 0.5.
                    double allocatedLength = (readLength + clusterSize - 1) / clusterSize * clusterSize;
                    double smallRatio = (double)((compressedLength + clusterSize - 1) / clusterSize * clusterSize) / allocatedLength;
                    AppLog.TraceFormat(ResourceLookup.GetString(1030), smallRatio);
                    ArrayPool<byte>.Shared.Return(buffer, false);
                    return smallRatio;
                }
                long start = 0L;
                long end = fileStream.Length;
                // Files over 524288 bytes skip their first and last 65536 bytes when sampling.
                if (fileStream.Length > 524288)
                {
                    start = 65536L;
                    end -= 65536L;
                }
                fileStream.Position = start;
                byte[] chunk = new byte[32768];
                int totalRead = StreamExtensions.ReadFully(fileStream, chunk, 32768);
                // Divides the length by 32768 and then by 100, bounded by 4 and 100. A file of
                // 104857600 bytes gives 3200 / 100 = 32 samples.
                int sampleCount = (int)ClampHelper.Clamp(4L, fileStream.Length / 32768 / 100L, 100L);
                // Spreads the remaining samples evenly over the range left after the first chunk.
                long distance = (end - start - 32768) / (sampleCount - 1);
                for (int i = 1; i < sampleCount; i++)
                {
                    // The subtraction binds tighter than &, so the offset is computed first and
                    // then rounded down to a multiple of 4096.
                    long fileOffset = i * distance - 32768 & -4096;
                    // The next chunk is read on another task while the current one is compressed.
                    // Result then waits for that read.
                    Task<byte[]> nextChunk = ReadChunkAsync(fileStream, fileOffset + start + 32768, 32768);
                    compressedLength += GetCompressedLength(chunk, 32768);
                    chunk = nextChunk.Result;
                    // Each sample counts as a full 32768 bytes, whatever the read returned.
                    totalRead += 32768;
                }
                compressedLength += GetCompressedLength(chunk, 32768);
                if (totalRead == 0)
                {
                    AppLog.TraceMessage(ResourceLookup.GetString(1031));
                    return null;
                }
                // Example: samples of 131072 bytes in all compressing to 98304 give 0.75.
                double ratio = (double)compressedLength / (double)totalRead;
                AppLog.TraceFormat(ResourceLookup.GetString(1030), ratio);
                return ratio;
            }
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Reads one chunk on a task started by the default factory. The lock keeps the Position change
    /// and the read together if another reader uses the same stream.
    /// </summary>
    private static Task<byte[]> ReadChunkAsync(FileStream fileStream, long fileOffset, int length)
    {
        return Task<byte[]>.Factory.StartNew(delegate
        {
            byte[] buffer = new byte[length];
            lock (fileStream)
            {
                fileStream.Position = fileOffset;
                StreamExtensions.ReadFully(fileStream, buffer, length);
            }
            return buffer;
        });
    }

    /// <summary>
    /// Deflates the first length bytes into a CountingStream and returns that stream's Length, the
    /// size of the deflated output.
    /// </summary>
    private static long GetCompressedLength(byte[] buffer, int length)
    {
        CountingStream counter = new CountingStream();
        // leaveOpen keeps counter usable past the DeflateStream. Its length is read after the
        // using, once disposing has written out the compressed data.
        using (DeflateStream deflateStream = new DeflateStream(counter, CompressionMode.Compress, leaveOpen: true))
        {
            deflateStream.Write(buffer, 0, length);
        }
        return counter.Length;
    }

    private static string GetTemporaryFileName(DirectoryNode directory, string fileName)
    {
        // The extension is dropped from the base, so a.txt and a.doc in one folder start from the
        // same base. The Exists loop below keeps their temporary names apart.
        string basePath = directory.ResolveFullPath(StringExtensions.OrEmpty(Path.GetFileNameWithoutExtension(fileName))).ToString();
        string candidate = basePath + ResourceLookup.GetString(1032);
        int number = 1;
        // Tries basePath with GetString(1032) first, then numbered variants from 1 while a file of that
        // name exists.
        while (FileAttributeHelper.Exists(candidate))
        {
            candidate = basePath + ResourceLookup.GetString(1033) + number.ToString(CultureInfo.InvariantCulture) + ResourceLookup.GetString(127);
            number++;
        }
        return candidate;
    }

    /// <summary>
    /// Refreshes the stats of each entry whose LinkId equals groupId.
    /// </summary>
    private static void RefreshGroup(IList<IFileEntry> files, uint groupId)
    {
        foreach (IFileEntry item in files.Where(file => file.LinkId == groupId))
        {
            item.RefreshStats(true);
        }
    }

    /// <summary>
    /// Base of the request types: the error list, the log of completed operations and the
    /// statistics that the runner's methods write to. Null log or statistics arguments are replaced
    /// with new instances, so Completed and Statistics are never null.
    /// </summary>
    public class OperationContext
    {
        private readonly FileOperationLog completedOperations;

        private readonly UsageSummary operationsStatistics;

        public List<string> Errors { get; set; } = new List<string>();

        public FileOperationLog Completed => completedOperations;

        public UsageSummary Statistics => operationsStatistics;

        public OperationContext(FileOperationLog completedOperations, UsageSummary operationsStatistics)
        {
            this.completedOperations = completedOperations ?? new FileOperationLog();
            this.operationsStatistics = operationsStatistics ?? new UsageSummary();
        }
    }

    /// <summary>
    /// Input of ExecuteDeleteRequest and CheckFileAccess. Files may mix disk files and archive
    /// members. Scanner, when set, supplies the thread count, and CleanDirectories turns on removal
    /// of emptied folders.
    /// </summary>
    public class DeleteRequest : OperationContext
    {
        private List<IFileEntry> files;

        private ScanEngine scanner;

        private bool cleanDirectories;

        public List<IFileEntry> Files
        {
            get => files;
            set => files = value;
        }

        public ScanEngine Scanner
        {
            get => scanner;
            set => scanner = value;
        }

        public bool CleanDirectories
        {
            get => cleanDirectories;
            set => cleanDirectories = value;
        }

        public DeleteRequest(List<IFileEntry> fileList, FileOperationLog completedOperations, UsageSummary operationsStatistics)
            : base(completedOperations, operationsStatistics)
        {
            Files = fileList;
        }
    }

    /// <summary>
    /// Input of the link operations. Mode picks hard or symbolic links, and CheckAttributes turns
    /// on the access-rule comparison. Restrictions maps a file's normalized path text to how a
    /// mismatch is handled and starts null. Collisions receives the (reference, file) pairs that
    /// were skipped and starts empty.
    /// </summary>
    public class GroupRequest : OperationContext
    {
        private List<Candidate> groups;

        private ScanEngine fileScanner;

        private List<MutablePair<IFileEntry, IFileEntry>> collisions;

        private LinkKind mode;

        private bool checkAttributes;

        private Dictionary<string, AccessRuleChoice> restrictions;

        public List<Candidate> Groups
        {
            get => groups;
            set => groups = value;
        }

        public ScanEngine FileScanner
        {
            get => fileScanner;
            set => fileScanner = value;
        }

        public List<MutablePair<IFileEntry, IFileEntry>> Collisions
        {
            get => collisions;
            set => collisions = value;
        }

        public LinkKind Mode
        {
            get => mode;
            set => mode = value;
        }

        public bool CheckAttributes
        {
            get => checkAttributes;
            set => checkAttributes = value;
        }

        public Dictionary<string, AccessRuleChoice> Restrictions
        {
            get => restrictions;
            set => restrictions = value;
        }

        public GroupRequest(List<Candidate> groups, ScanEngine fileListScanner, FileOperationLog completedOperations, UsageSummary operationsStatistics) : base(
            completedOperations, operationsStatistics)
        {
            Groups = groups;
            FileScanner = fileListScanner;
            Collisions = new List<MutablePair<IFileEntry, IFileEntry>>();
        }
    }

    /// <summary>
    /// Input of CopyFilesToTarget. Pairs maps each entry to its full target path. TargetPath is the
    /// base that the target paths extend, and it is used to find the source root for folder
    /// cleanup.
    /// </summary>
    public class RenameRequest : OperationContext
    {
        private readonly List<KeyValuePair<IFileEntry, string>> pairs;

        private readonly string targetPath;

        private readonly ScanEngine targetScanner;

        private bool overwrite;

        private bool keepBoth;

        public List<KeyValuePair<IFileEntry, string>> Pairs => pairs;

        public string TargetPath => targetPath;

        public ScanEngine TargetScanner => targetScanner;

        public bool Overwrite
        {
            get => overwrite;
            set => overwrite = value;
        }

        public bool KeepBoth
        {
            get => keepBoth;
            set => keepBoth = value;
        }

        public RenameRequest(
            List<KeyValuePair<IFileEntry, string>> groups,
            string targetPath,
            FileOperationLog completedOperations,
            UsageSummary operationsStatistics,
            ScanEngine fileListScanner
        ) : base(completedOperations, operationsStatistics)
        {
            pairs = groups;
            this.targetPath = targetPath;
            targetScanner = fileListScanner;
        }
    }

    /// <summary>
    /// One hard- or symbolic-link job: a target, the files to link to it and the candidate it came
    /// from. Rank is fixed at construction as the target's LinkCount plus the number of files to
    /// replace. A target with 1 link and 1500 files gives 1501.
    /// </summary>
    public class DuplicateGroup
    {
        /// <summary>
        /// The only mutable field. ReplaceWithHardLinks swaps it for a replaced file once the
        /// target nears the link limit.
        /// </summary>
        private IFileEntry targetFile;

        private readonly List<IFileEntry> filesToReplace;

        private readonly Candidate originalGroup;

        private readonly int rank;

        public IFileEntry TargetFile
        {
            get => targetFile;
            set => targetFile = value;
        }

        public List<IFileEntry> FilesToReplace => filesToReplace;

        public Candidate OriginalGroup => originalGroup;

        public int Rank => rank;

        public DuplicateGroup(IFileEntry targetFile, Candidate originalGroup, List<IFileEntry> filesToReplace)
        {
            TargetFile = targetFile;
            this.originalGroup = originalGroup;
            this.filesToReplace = filesToReplace;
            rank = targetFile.LinkCount + FilesToReplace.Count;
        }
    }
}
