using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// The instance side: the model of the command console (<see cref="ConfigForm"/>). Each line is
/// <c>file [ options ]</c> (scan a folder for duplicates) or <c>load [ options ]</c> (list an index
/// file's groups, or the main window's results when no path is given). Options are separated by
/// commas: a folder or file path (optionally in braces), <c>applyToSubDir</c>,
/// <c>'pattern|pattern'</c>, <c>lastAccessibleTime [+Ns]</c>, <c>maxParallelSearch:N</c>,
/// <c>maxSeachSize: 1MB</c> and <c>maxReadSize: 1MB</c>.
/// </summary>
internal partial class LicenseStore
{
    private static readonly Regex LinePattern = new Regex(@"^\s*(file|load)\s*\[(.*)\]\s*$", RegexOptions.IgnoreCase);
    private static readonly Regex SizePattern = new Regex(@"^(\d+)\s*(B|KB|MB|GB)?$", RegexOptions.IgnoreCase);

    /// <summary>Raised when lines were queued in <see cref="AddCommandRequests"/> for the console.</summary>
    public event Action AddCommandRequest;

    public List<string> AddCommandRequests { get; } = new List<string>();

    /// <summary>Only files that have duplicates are listed.</summary>
    public bool IsHideOk { get; set; }

    /// <summary>A licence is in force.</summary>
    public bool IsActive => LicenseStore.GetCurrent().IsValid();

    /// <summary>Queues lines for the console and tells it.</summary>
    public void RequestCommands(IEnumerable<string> lines)
    {
        AddCommandRequests.AddRange(lines);
        AddCommandRequest?.Invoke();
    }

    /// <summary>Checks the lines without running them; each line the grammar does not know is reported.</summary>
    public void ValidateCommands(string text, Action<string> log) => Parse(text, log);

    /// <summary>The running commands; finished when none run.</summary>
    public Task Running { get; private set; } = Task.FromResult(0);

    /// <summary>
    /// Starts the lines in the background; their results reach the log on the caller's thread, and
    /// <see cref="IsHideOk"/> is read when a line's results are listed. With a line the grammar
    /// does not know, nothing runs.
    /// </summary>
    public bool RunCommands(string text, bool selectionOnly, Action<string> log)
    {
        List<Command> commands = Parse(text, log);
        if (commands == null)
            return false;
        SynchronizationContext context = SynchronizationContext.Current;
        // With no synchronization context, for example on a worker thread, log is called directly
        // from the background task.
        Action<string> post = context == null ? log : line => context.Post(_ => log(line), null);
        // A second call replaces Running without waiting for the previous task.
        Running = Task.Run(() =>
        {
            foreach (Command command in commands)
            {
                post(command.Line.Trim());
                try
                {
                    command.Run(this, post);
                }
                catch (Exception ex)
                {
                    // One line's exception is logged, and the remaining lines still run.
                    post(ex.Message);
                }
            }
        });
        return true;
    }

    private static List<Command> Parse(string text, Action<string> log)
    {
        var commands = new List<Command>();
        bool valid = true;
        foreach (string line in (text ?? string.Empty).Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Trim().Length > 0))
        {
            string error;
            Command command = Command.Parse(line, out error);
            if (command == null)
            {
                log(string.Format("{0}: {1}", line.Trim(), error));
                valid = false;
            }
            // A failed line adds null, but all lines are still parsed so each error is logged
            // once. Any failure discards the whole list and nothing runs.
            commands.Add(command);
        }
        return valid ? commands : null;
    }

    /// <summary>
    /// Units are binary, and a missing unit means bytes. "2 MB" gives 2 &lt;&lt; 20 = 2097152. Text
    /// that does not match returns -1, which callers treat as invalid.
    /// </summary>
    private static long ParseSize(string text)
    {
        Match match = SizePattern.Match(text.Trim());
        if (!match.Success)
            return -1;
        long size = long.Parse(match.Groups[1].Value);
        switch (match.Groups[2].Value.ToUpperInvariant())
        {
            case "KB": return size << 10;
            case "MB": return size << 20;
            case "GB": return size << 30;
            default: return size;
        }
    }

    /// <summary>One parsed console line.</summary>
    private sealed class Command
    {
        public string Line;
        public bool Load;
        public string Path;
        public bool SubFolders;
        public string[] Patterns = new string[0];
        public double? AccessTimeTolerance;
        public int Parallel;
        public long MaxSize;
        public long MaxRead;

        public static Command Parse(string line, out string error)
        {
            error = null;
            Match match = LinePattern.Match(line);
            if (!match.Success)
            {
                error = "unknown command";
                return null;
            }
            var command = new Command { Line = line, Load = match.Groups[1].Value.Equals("load", StringComparison.OrdinalIgnoreCase) };
            // The lookahead keeps a comma only when an even number of single quotes follows it, so
            // commas inside a quoted pattern do not split. For example "C:\x, 'a,b|c',
            // applyToSubDir" yields three options.
            foreach (string raw in Regex.Split(match.Groups[2].Value, ",(?=(?:[^']*'[^']*')*[^']*$)"))
            {
                string option = raw.Trim();
                string name = option.Split(':')[0].Trim();
                string value = option.Contains(":") ? option.Substring(option.IndexOf(':') + 1).Trim() : null;
                Match time = Regex.Match(option, @"^lastAccessibleTime(?:\s*\+\s*(\d+)s)?$", RegexOptions.IgnoreCase);
                if (option.Length == 0)
                    continue;
                if (option.Equals("applyToSubDir", StringComparison.OrdinalIgnoreCase))
                    command.SubFolders = true;
                else if (time.Success)
                    command.AccessTimeTolerance = time.Groups[1].Success ? double.Parse(time.Groups[1].Value) : 1;
                else if (option.Length > 1 && option.StartsWith("'") && option.EndsWith("'"))
                    command.Patterns = option.Trim('\'').Split('|').Where(p => p.Length > 0).ToArray();
                else if (name.Equals("maxParallelSearch", StringComparison.OrdinalIgnoreCase) && int.TryParse(value, out int parallel) && parallel > 0)
                    command.Parallel = parallel;
                else if ((name.Equals("maxSeachSize", StringComparison.OrdinalIgnoreCase) || name.Equals("maxSearchSize", StringComparison.OrdinalIgnoreCase)) && value != null && ParseSize(value) > 0)
                    command.MaxSize = ParseSize(value);
                else if (name.Equals("maxReadSize", StringComparison.OrdinalIgnoreCase) && value != null && ParseSize(value) > 0)
                    command.MaxRead = ParseSize(value);
                else if (System.IO.Path.IsPathRooted(option.Trim('{', '}')) && command.Path == null)
                    command.Path = option.Trim('{', '}');
                else
                    error = "unknown option '" + option + "'";
            }
            if (error == null && command.Path == null && !command.Load)
                error = "no folder";
            return error == null ? command : null;
        }

        public void Run(LicenseStore store, Action<string> log)
        {
            List<Candidate> groups;
            List<IFileEntry> files;
            if (Load)
            {
                // A load without a path lists the main window's current groups. An empty list
                // stands in when there is no window.
                groups = Path == null ? FormStyler.Instance?.Groups ?? new List<Candidate>() : IndexFileSerializer.LoadIndex(Path, new StatusReporter())?.ToList();
                if (groups == null)
                {
                    log(Path + ": not an index file");
                    return;
                }
                files = groups.SelectMany(group => group).ToList();
            }
            else
            {
                var profile = new ScanProfile(Line.Trim())
                {
                    IncludePaths = new[] { Path },
                    ScanSubfolders = SubFolders,
                    NamePatterns = Patterns,
                    MaximumSize = MaxSize,
                    ThreadCount = Parallel,
                    UseMultithreading = Parallel > 1,
                    CompareContents = true
                };
                var scanner = new ScanEngine(new ScanSettings { Profile = profile }, new StatusReporter()) { ReadLimit = MaxRead };
                groups = scanner.Run().ToList();
                files = scanner.Files.ToList();
            }
            if (AccessTimeTolerance is double tolerance)
                groups = groups.SelectMany(group => SplitByAccessTime(group, tolerance)).ToList();
            var listed = new HashSet<IFileEntry>();
            int number = 0;
            // Numbers count only groups with more than one file, so they run 1, 2, 3 without gaps.
            foreach (Candidate group in groups.Where(group => group.Count > 1))
            {
                number++;
                foreach (IFileEntry file in group)
                {
                    listed.Add(file);
                    log(string.Format("  #{0} {1}", number, file.Path));
                }
            }
            if (!store.IsHideOk)
            {
                // OK lines are files seen by the scan or index that belong to no listed group.
                foreach (IFileEntry file in files.Where(file => !listed.Contains(file)))
                    log("  OK " + file.Path);
            }
        }

        /// <summary>Splits a group into runs whose last access times lie within the tolerance.</summary>
        private static IEnumerable<Candidate> SplitByAccessTime(Candidate group, double toleranceSeconds)
        {
            var run = new List<IFileEntry>();
            DateTime first = DateTime.MinValue;
            // Runs are measured from the first file of the run, not from the previous file. With a
            // tolerance of 1 s and times 0, 0.6 and 1.2 s, the groups are {0, 0.6} and {1.2},
            // because 1.2 − 0 ≥ 1.
            foreach (var entry in group.Select(file => new { file, time = File.GetLastAccessTimeUtc(FilePath.ToText(file.Path)) }).OrderBy(e => e.time))
            {
                if (run.Count > 0 && (entry.time - first).TotalSeconds >= toleranceSeconds)
                {
                    yield return new Candidate(run, group);
                    run = new List<IFileEntry>();
                }
                if (run.Count == 0)
                    first = entry.time;
                run.Add(entry.file);
            }
            if (run.Count > 0)
                yield return new Candidate(run, group);
        }
    }
}
