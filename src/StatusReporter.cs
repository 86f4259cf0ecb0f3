/*
 * Collects progress text for a long-running job and adds up what the job changed. StatusReporter
 * holds one overall message, stored as fixed text, as a format with four arguments, or as a text
 * provider. It also holds a per-thread table of ThreadStatus entries keyed by managed thread id.
 * GetReport renders the thread entries, each with a progress bar, or the single message when no
 * entry has content. Begin, Release and Completed share a manual-reset event, so reading Completed
 * blocks during a busy period. UsageSummary keeps fourteen counters that can be added or
 * subtracted as whole summaries, and it prints the nonzero ones.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using System.Globalization;

internal static class StatusReporterExtensions
{
    /// <summary>
    /// Returns false for a null reporter; otherwise it reads Completed, which waits until any busy
    /// period ends.
    /// </summary>
    public static bool WaitForCompletion(this StatusReporter reporter)
    {
      return reporter != null ? reporter.Completed : false;
    }
}

/// <summary>
/// Holds one thread's status line, either a format with up to four arguments or a text provider,
/// plus a level that GetReport draws as a bar when it is above zero.
/// </summary>
internal sealed class ThreadStatus
{
    private readonly int threadId;
    private int level;
    private string format;
    private object[] args;
    /// <summary>
    /// When non-null, this provider takes precedence over format in AppendTo.
    /// </summary>
    private Func<string> textProvider;
    // A lock of its own: args is replaced under the lock, and the initial empty array is shared.
    private readonly object syncRoot = new object();

    public ThreadStatus(int id)
    {
      this.threadId = id;
      this.format = string.Empty;
      this.args = EmptyArray<string>.Empty;
      // A level of -1 draws no bar, because GetReport only draws one for levels above zero.
      this.level = -1;
    }

    public int ThreadId => this.threadId;

    public int Level
    {
      get => this.level;
      set => this.level = value;
    }

    /// <summary>
    /// GetActiveEntries filters on this, so an entry stays in the table but is left out of the
    /// report once its format is emptied and its provider dropped.
    /// </summary>
    public bool HasContent => StringExtensions.HasValue(this.format) || this.textProvider != null;

    /// <summary>
    /// Putting back the shared empty array makes a later SetArgs allocate its own four-slot array
    /// instead of writing into the shared one.
    /// </summary>
    public void SetTextProvider(Func<string> provider)
    {
      lock (this.syncRoot)
      {
        this.format = string.Empty;
        this.args = EmptyArray<string>.Empty;
        this.textProvider = provider;
      }
    }

    public void SetText(string text)
    {
      lock (this.syncRoot)
      {
        this.format = text;
        // The length check skips the shared empty array. Any other array here came from SetArgs
        // and has four slots, so indexes 0 to 3 are in range. Nulling them drops references to the
        // old arguments.
        if (this.args.Length != 0)
        {
          this.args[0] = null;
          this.args[1] = null;
          this.args[2] = null;
          this.args[3] = null;
        }
        this.textProvider = null;
      }
    }

    public void SetArgs(
      string format,
      object arg0,
      object arg1,
      object arg2,
      object arg3)
    {
      // New arguments reset the level to -1, so a bar set earlier disappears until SetThreadLevel
      // runs again. The level is written outside the lock.
      this.Level = -1;
      lock (this.syncRoot)
      {
        this.format = format;
        // Allocates only while args is still the shared empty array, so that instance is never
        // written to. Later calls reuse this entry's four slots.
        if (this.args.Length < 4)
          this.args = new object[4];
        this.args[0] = arg0;
        this.args[1] = arg1;
        this.args[2] = arg2;
        this.args[3] = arg3;
      }
    }

    /// <summary>
    /// With a provider, appends its result; otherwise formats with the current culture. For
    /// example, "{0} of {1}" with 3 and 10 gives "3 of 10". A format such as "{4}" throws, because
    /// only four arguments exist. In that case the catch appends the raw format and logs the error,
    /// so one bad entry does not stop the whole report.
    /// </summary>
    public StringBuilder AppendTo(StringBuilder builder)
    {
      lock (this.syncRoot)
      {
        try
        {
          Func<string> provider = this.textProvider;
          if (provider == null)
            builder.AppendFormat(CultureInfo.CurrentCulture, this.format, this.args);
          else
            builder.Append(provider());
        }
        catch (Exception ex)
        {
          builder.Append(this.format);
          if (StringExtensions.HasValue(this.format))
            AppLog.LogError(ex, ResourceLookup.GetString(975) + this.format);
          else
            AppLog.LogError(ex, ResourceLookup.GetString(976));
        }
      }
      return builder;
    }

    /// <summary>
    /// Goes through the same locked path as GetReport, so the text matches what the report would
    /// show.
    /// </summary>
    public override string ToString()
    {
      return this.AppendTo(new StringBuilder()).ToString();
    }
}

/// <summary>
/// Tallies file counts and byte savings. Add and Subtract combine two summaries field by field into
/// a new instance, and ToString lists only the counters that are not zero.
/// </summary>
internal sealed class UsageSummary
{
    public Counter DeletedFiles
    {
      get => this.deletedFiles;
      private set => this.deletedFiles = value;
    }

    public Counter RecycledFiles
    {
      get => this.recycledFiles;
      private set => this.recycledFiles = value;
    }

    public Counter HardLinkedFiles
    {
      get => this.hardLinkedFiles;
      private set => this.hardLinkedFiles = value;
    }

    public Counter SymbolicLinkedFiles
    {
      get => this.symbolicLinkedFiles;
      private set => this.symbolicLinkedFiles = value;
    }

    public Counter BrokenHardLinks
    {
      get => this.brokenHardLinks;
      private set => this.brokenHardLinks = value;
    }

    public Counter BrokenSymbolicLinks
    {
      get => this.brokenSymbolicLinks;
      private set => this.brokenSymbolicLinks = value;
    }

    public Counter MovedFiles
    {
      get => this.movedFiles;
      private set => this.movedFiles = value;
    }

    public Counter CompressedFiles
    {
      get => this.compressedFiles;
      private set => this.compressedFiles = value;
    }

    public LongCounter FirstTally
    {
      get => this.firstTally;
      private set => this.firstTally = value;
    }

    public LongCounter HandledFiles
    {
      get => this.handledFiles;
      private set => this.handledFiles = value;
    }

    public LongCounter DeletedBytes
    {
      get => this.deletedBytes;
      private set => this.deletedBytes = value;
    }

    public LongCounter HardLinkSavedBytes
    {
      get => this.hardLinkSavedBytes;
      private set => this.hardLinkSavedBytes = value;
    }

    public LongCounter SymbolicLinkSavedBytes
    {
      get => this.symbolicLinkSavedBytes;
      private set => this.symbolicLinkSavedBytes = value;
    }

    public LongCounter CompressionSavedBytes
    {
      get => this.compressionSavedBytes;
      private set => this.compressionSavedBytes = value;
    }

    /// <summary>
    /// Bytes saved by deleting, hard links, symbolic links and compression. For example, 1, 2, 3 and 4 give 10.
    /// </summary>
    public long SavedBytes => this.DeletedBytes.Value + this.HardLinkSavedBytes.Value + this.SymbolicLinkSavedBytes.Value + this.CompressionSavedBytes.Value;

    /// <summary>
    /// Sum of the handled files and the first tally. These two are not printed by ToString.
    /// </summary>
    public long SmallTotal => this.HandledFiles.Value + this.FirstTally.Value;

    /// <summary>
    /// A null operand is replaced by the shared empty summary. The result is a new summary whose
    /// clock is a fresh, unstarted Stopwatch, not taken from either operand.
    /// </summary>
    public static UsageSummary Add(UsageSummary left, UsageSummary right)
    {
      if (left == null)
        left = UsageSummary.Empty;
      if (right == null)
        right = UsageSummary.Empty;
      UsageSummary summary = new UsageSummary();
      summary.DeletedFiles = Counter.Plus(left.DeletedFiles, right.DeletedFiles);
      summary.RecycledFiles = Counter.Plus(left.RecycledFiles, right.RecycledFiles);
      summary.BrokenHardLinks = Counter.Plus(left.BrokenHardLinks, right.BrokenHardLinks);
      summary.BrokenSymbolicLinks = Counter.Plus(left.BrokenSymbolicLinks, right.BrokenSymbolicLinks);
      summary.HardLinkedFiles = Counter.Plus(left.HardLinkedFiles, right.HardLinkedFiles);
      summary.SymbolicLinkedFiles = Counter.Plus(left.SymbolicLinkedFiles, right.SymbolicLinkedFiles);
      summary.MovedFiles = Counter.Plus(left.MovedFiles, right.MovedFiles);
      summary.CompressedFiles = Counter.Plus(left.CompressedFiles, right.CompressedFiles);
      summary.FirstTally = LongCounter.Plus(left.FirstTally, right.FirstTally);
      summary.HandledFiles = LongCounter.Plus(left.HandledFiles, right.HandledFiles);
      summary.DeletedBytes = LongCounter.Plus(left.DeletedBytes, right.DeletedBytes);
      summary.HardLinkSavedBytes = LongCounter.Plus(left.HardLinkSavedBytes, right.HardLinkSavedBytes);
      summary.SymbolicLinkSavedBytes = LongCounter.Plus(left.SymbolicLinkSavedBytes, right.SymbolicLinkSavedBytes);
      summary.CompressionSavedBytes = LongCounter.Plus(left.CompressionSavedBytes, right.CompressionSavedBytes);
      return summary;
    }

    /// <summary>
    /// Same shape as Add, using Counter.Minus and LongCounter.Minus, with the left operand as the
    /// minuend. A null operand again becomes the empty summary.
    /// </summary>
    public static UsageSummary Subtract(UsageSummary left, UsageSummary right)
    {
      if (left == null)
        left = UsageSummary.Empty;
      if (right == null)
        right = UsageSummary.Empty;
      UsageSummary summary = new UsageSummary();
      summary.DeletedFiles = Counter.Minus(left.DeletedFiles, right.DeletedFiles);
      summary.RecycledFiles = Counter.Minus(left.RecycledFiles, right.RecycledFiles);
      summary.BrokenHardLinks = Counter.Minus(left.BrokenHardLinks, right.BrokenHardLinks);
      summary.BrokenSymbolicLinks = Counter.Minus(left.BrokenSymbolicLinks, right.BrokenSymbolicLinks);
      summary.HardLinkedFiles = Counter.Minus(left.HardLinkedFiles, right.HardLinkedFiles);
      summary.SymbolicLinkedFiles = Counter.Minus(left.SymbolicLinkedFiles, right.SymbolicLinkedFiles);
      summary.MovedFiles = Counter.Minus(left.MovedFiles, right.MovedFiles);
      summary.CompressedFiles = Counter.Minus(left.CompressedFiles, right.CompressedFiles);
      summary.FirstTally = LongCounter.Minus(left.FirstTally, right.FirstTally);
      summary.HandledFiles = LongCounter.Minus(left.HandledFiles, right.HandledFiles);
      summary.DeletedBytes = LongCounter.Minus(left.DeletedBytes, right.DeletedBytes);
      summary.HardLinkSavedBytes = LongCounter.Minus(left.HardLinkSavedBytes, right.HardLinkSavedBytes);
      summary.SymbolicLinkSavedBytes = LongCounter.Minus(left.SymbolicLinkSavedBytes, right.SymbolicLinkSavedBytes);
      summary.CompressionSavedBytes = LongCounter.Minus(left.CompressionSavedBytes, right.CompressionSavedBytes);
      return summary;
    }

    /// <summary>
    /// Prints one line per nonzero counter in a fixed order: file counts first, then byte totals
    /// formatted by NumberFormatter.FormatByteSize. A summary with every counter at zero gives an
    /// empty string.
    /// </summary>
    public override string ToString()
    {
      UsageSummary.FormatState state;
      state.Builder = new StringBuilder();
      UsageSummary.AppendCounter(StringTable.Message195, this.DeletedFiles, ref state);
      UsageSummary.AppendCounter(StringTable.Message196, this.RecycledFiles, ref state);
      UsageSummary.AppendCounter(StringTable.Message197, this.HardLinkedFiles, ref state);
      UsageSummary.AppendCounter(StringTable.Message198, this.SymbolicLinkedFiles, ref state);
      UsageSummary.AppendCounter(StringTable.Message199, this.BrokenHardLinks, ref state);
      UsageSummary.AppendCounter(StringTable.Message200, this.BrokenSymbolicLinks, ref state);
      UsageSummary.AppendCounter(StringTable.Message201, this.MovedFiles, ref state);
      UsageSummary.AppendCounter(StringTable.Message202, this.CompressedFiles, ref state);
      UsageSummary.AppendLongCounter(StringTable.Message203, this.DeletedBytes, ref state);
      UsageSummary.AppendLongCounter(StringTable.Message204, this.HardLinkSavedBytes, ref state);
      UsageSummary.AppendLongCounter(StringTable.Message205, this.SymbolicLinkSavedBytes, ref state);
      UsageSummary.AppendLongCounter(StringTable.Message206, this.CompressionSavedBytes, ref state);
      return state.Builder.ToString();
    }

    private Counter deletedFiles = new Counter();
    private Counter recycledFiles = new Counter();
    private Counter hardLinkedFiles = new Counter();
    private Counter symbolicLinkedFiles = new Counter();
    private Counter brokenHardLinks = new Counter();
    private Counter brokenSymbolicLinks = new Counter();
    private Counter movedFiles = new Counter();
    private Counter compressedFiles = new Counter();
    private LongCounter firstTally = new LongCounter();
    private LongCounter handledFiles = new LongCounter();
    private LongCounter deletedBytes = new LongCounter();
    private LongCounter hardLinkSavedBytes = new LongCounter();
    private LongCounter symbolicLinkSavedBytes = new LongCounter();
    private LongCounter compressionSavedBytes = new LongCounter();
    public Stopwatch clock = new Stopwatch();
    /// <summary>
    /// Shared zero operand for Add and Subtract, which only read its counters.
    /// </summary>
    private static readonly UsageSummary Empty = new UsageSummary();

    /// <summary>
    /// A zero counter is skipped, so the text lists only what happened. The state is passed by ref,
    /// so every call appends to the one builder created in ToString.
    /// </summary>
    private static void AppendCounter(string format, Counter counter, ref UsageSummary.FormatState state)
    {
      if (counter.Value == 0)
        return;
      StringBuilderExtensions.AppendFormatLine(state.Builder, format, counter, null, null);
    }

    /// <summary>
    /// Same as AppendCounter, but the value is turned into a byte-size string before formatting.
    /// </summary>
    private static void AppendLongCounter(string format, LongCounter counter, ref UsageSummary.FormatState state)
    {
      if (counter.Value == 0L)
        return;
      StringBuilderExtensions.AppendFormatLine(state.Builder, format, NumberFormatter.FormatByteSize(counter.Value), null, null);
    }

    /// <summary>
    /// Wraps the builder that ToString passes by ref through the append helpers.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    private struct FormatState
    {
      public StringBuilder Builder;
    }
}

/// <summary>
/// Reports one job's progress to readers on other threads and signals when its busy periods start
/// and end.
/// </summary>
internal sealed class StatusReporter : IDisposable
{
    /// <summary>
    /// Once true, Begin returns at once, so a finished reporter cannot become busy again.
    /// </summary>
    private bool completed;
    private Func<string> textProvider;
    private int level;
    /// <summary>
    /// Starts at -1 because the constructor sets it.
    /// </summary>
    private double percent;
    private float ratio;
    private bool busy;
    private Action changedHandlers;
    private Action idleHandlers;

    public LogSink PrimarySink { get; set; }

    public UsageSummary SecondarySink { get; set; }

    public bool Enabled
    {
      get => this.enabled;
      set => this.enabled = value;
    }

    public int Level
    {
      get => this.level;
      set => this.level = value;
    }

    public double Percent
    {
      get => this.percent;
      set => this.percent = value;
    }

    public long Count
    {
      get => this.count;
      set => this.count = value;
    }

    public LongCounter Timing { get; private set; } = new LongCounter();

    public bool Visible { get; set; } = true;

    public float Ratio
    {
      get => this.ratio;
      set => this.ratio = value;
    }

    public bool Suppressed { get; set; }

    public bool Busy
    {
      get => this.busy;
      private set => this.busy = value;
    }

    /// <summary>
    /// Adds and removes handlers without a lock. It reads the delegate, builds the new one, and
    /// publishes it only if the field still holds what was read; otherwise it retries with the
    /// value that won. Handlers added or removed at the same time from several threads are all
    /// kept.
    /// </summary>
    public event Action Changed
    {
      add
      {
        Action action = this.changedHandlers;
        Action comparand;
        do
        {
          comparand = action;
          Action combined = (Action) System.Delegate.Combine(comparand, value);
          action = Interlocked.CompareExchange<Action>(ref this.changedHandlers, combined, comparand);
        }
        while ((object) action != (object) comparand);
      }
      remove
      {
        Action action = this.changedHandlers;
        Action comparand;
        do
        {
          comparand = action;
          Action remaining = (Action) System.Delegate.Remove(comparand, value);
          action = Interlocked.CompareExchange<Action>(ref this.changedHandlers, remaining, comparand);
        }
        while ((object) action != (object) comparand);
      }
    }

    /// <summary>
    /// Uses the same compare-exchange loop as Changed, on the idle handler list.
    /// </summary>
    public event Action Idle
    {
      add
      {
        Action action = this.idleHandlers;
        Action comparand;
        do
        {
          comparand = action;
          Action combined = (Action) System.Delegate.Combine(comparand, value);
          action = Interlocked.CompareExchange<Action>(ref this.idleHandlers, combined, comparand);
        }
        while ((object) action != (object) comparand);
      }
      remove
      {
        Action action = this.idleHandlers;
        Action comparand;
        do
        {
          comparand = action;
          Action remaining = (Action) System.Delegate.Remove(comparand, value);
          action = Interlocked.CompareExchange<Action>(ref this.idleHandlers, remaining, comparand);
        }
        while ((object) action != (object) comparand);
      }
    }

    /// <summary>
    /// Starts signaled, so reading Completed before the first Begin does not block. Manual reset
    /// keeps it signaled for every waiter until Begin resets it.
    /// </summary>
    private readonly EventWaitHandle idleSignal = new EventWaitHandle(true, EventResetMode.ManualReset);

    public StatusReporter() => this.Percent = -1.0;

    public void Dispose() => this.idleSignal.Dispose();

    /// <summary>
    /// The signal is reset before Busy is set, so a reader that sees Busy as true waits on a handle
    /// that is not yet signaled. The handler list is copied to a local before the null check, so a
    /// removal on another thread cannot empty it between the check and the call.
    /// </summary>
    public void Begin()
    {
      if (this.completed)
        return;
      this.idleSignal.Reset();
      this.Busy = true;
      Action changed = this.changedHandlers;
      if (changed == null)
        return;
      changed();
    }

    /// <summary>
    /// Acts only while busy, so repeated calls raise Idle once per busy period. Busy is cleared
    /// before the signal is set, which wakes readers blocked in Completed.
    /// </summary>
    public void Release()
    {
      if (!this.Busy)
        return;
      this.Busy = false;
      this.idleSignal.Set();
      Action idle = this.idleHandlers;
      if (idle == null)
        return;
      idle();
    }

    /// <summary>
    /// The getter blocks while busy and returns the flag once Release has run. The setter stores
    /// the flag and then calls Release, so setting true ends the busy period, wakes waiters and
    /// makes later Begin calls do nothing.
    /// </summary>
    public bool Completed
    {
      get
      {
        if (this.Busy)
          this.idleSignal.WaitOne();
        return this.completed;
      }
      set
      {
        this.completed = value;
        this.Release();
      }
    }

    public void SetMessageWithLevel(string message, int level)
    {
      this.SetMessage(message);
      this.Level = level;
    }

    /// <summary>
    /// The level is the percent cut toward zero: 42.9 gives level 42 and Percent 42.9.
    /// </summary>
    public void SetPercent(double percent)
    {
      this.Level = (int) percent;
      this.Percent = percent;
    }

    public void SetMessageAndProgress(string message, double level, double percent)
    {
      this.SetMessage(message);
      this.Level = (int) level;
      this.Percent = percent;
    }

    /// <summary>
    /// Every message setter and GetReport lock on the args array. Emptying text makes GetReport
    /// call the provider, because it returns cached text only when that text is non-empty.
    /// </summary>
    public void SetTextProvider(Func<string> provider)
    {
      lock (this.args.SyncRoot)
      {
        this.textProvider = provider;
        this.text = string.Empty;
      }
    }

    /// <summary>
    /// Clearing the thread table makes GetReport fall back to this single message. Storing the
    /// message as text lets GetReport return it directly without formatting.
    /// </summary>
    public void SetMessage(string message = "")
    {
      lock (this.args.SyncRoot)
      {
        this.threads.Clear();
        this.text = message;
        this.format = message;
        this.args[2] = this.args[1] = this.args[0] = this.args[3] = null;
        this.textProvider = null;
      }
    }

    /// <summary>
    /// Empties the cached text so the next GetReport formats these arguments again.
    /// </summary>
    public void SetMessageArgs(string format, object arg0, object arg1, object arg2 = null, object arg3 = null)
    {
      lock (this.args.SyncRoot)
      {
        this.threads.Clear();
        this.text = string.Empty;
        this.format = format;
        this.args[3] = arg3;
        this.args[0] = arg0;
        this.args[1] = arg1;
        this.args[2] = arg2;
      }
    }

    /// <summary>
    /// Finds or creates the calling thread's entry. ConcurrentDictionary may run the factory more
    /// than once under contention, but it stores only one entry per id. Entries last until
    /// SetMessage or ClearThreads.
    /// </summary>
    public void AddThreadMessage(string format, object arg0, object arg1 = null, object arg2 = null, object arg3 = null)
    {
      this.threads.GetOrAdd(Thread.CurrentThread.ManagedThreadId, id => new ThreadStatus(id))
        .SetArgs(format, arg0, arg1, arg2, arg3);
    }

    public void AddThreadText(Func<string> provider)
    {
      this.threads.GetOrAdd(Thread.CurrentThread.ManagedThreadId, id => new ThreadStatus(id)).SetTextProvider(provider);
    }

    /// <summary>
    /// Updates only an existing entry; a thread with no entry is ignored.
    /// </summary>
    public void SetThreadLevel(int level)
    {
      ThreadStatus status;
      if (!this.threads.TryGetValue(Thread.CurrentThread.ManagedThreadId, out status))
        return;
      status.Level = level;
    }

    /// <summary>
    /// Keeps the entry but empties its text and sets level 0, so it drops out of the report and
    /// draws no bar.
    /// </summary>
    public void ClearThreadMessage()
    {
      ThreadStatus status;
      if (!this.threads.TryGetValue(Thread.CurrentThread.ManagedThreadId, out status))
        return;
      status.SetText(string.Empty);
      status.Level = 0;
    }

    public void ClearThreads() => this.threads.Clear();

    /// <summary>
    /// With no active entries, it returns the cached text if any. Otherwise it calls the provider
    /// or formats the message under the lock and caches the result, so later calls reuse it until a
    /// setter empties it. With entries, each one is rendered in turn into the reused report
    /// builder.
    /// </summary>
    public string GetReport()
    {
      this.report.Clear();
      List<ThreadStatus> entries = this.GetActiveEntries();
      if (entries.Count == 0)
      {
        string message = this.text;
        if (!StringExtensions.HasNoLength(message))
          return message;
        lock (this.args.SyncRoot)
        {
          Func<string> provider = this.textProvider;
          return provider == null ? (this.text = string.Format(CultureInfo.CurrentCulture, this.format, this.args)) : (this.text = provider());
        }
      }
      foreach (ThreadStatus entry in entries)
      {
        // Comparing lengths tells whether this entry wrote anything. An entry that wrote nothing
        // gets no line break or bar.
        int length = this.report.Length;
        entry.AppendTo(this.report);
        if (this.report.Length > length)
        {
          this.report.AppendLine();
          if (entry.Level > 0)
          {
            // The bar has 50 cells, one for every two level points: level 40 gives 20 filled and
            // 30 empty cells, and level 45 gives 22 filled and 28 empty.
            this.report.AppendFormat(ResourceLookup.GetString(974), entry.Level);
            this.report.Append('■', entry.Level / 2);
            this.report.Append('□', 50 - entry.Level / 2);
            this.report.AppendLine(string.Empty);
          }
          this.report.AppendLine();
        }
      }
      return this.report.ToString();
    }

    /// <summary>
    /// Copies the entries that have content into a reused list. The same list instance is returned
    /// and refilled on every call, so a caller keeping it sees it change on the next call. Order
    /// follows dictionary enumeration.
    /// </summary>
    public List<ThreadStatus> GetActiveEntries()
    {
      this.activeEntries.Clear();
      foreach (ThreadStatus status in this.threads.Where(pair => pair.Value.HasContent).Select(pair => pair.Value).ToList())
        this.activeEntries.Add(status);
      return this.activeEntries;
    }

    private string format = string.Empty;
    /// <summary>
    /// Four argument slots for the overall message; the array is also the lock for all message
    /// state.
    /// </summary>
    private readonly object[] args = new object[4];
    private string text = string.Empty;
    /// <summary>
    /// Reused across GetReport calls and cleared at the start of each.
    /// </summary>
    private readonly StringBuilder report = new StringBuilder();
    /// <summary>
    /// Keyed by ManagedThreadId, so each thread edits only its own entry through the Add, Set and
    /// Clear thread methods.
    /// </summary>
    private readonly ConcurrentDictionary<int, ThreadStatus> threads = new ConcurrentDictionary<int, ThreadStatus>();
    private readonly List<ThreadStatus> activeEntries = new List<ThreadStatus>();
    private bool enabled = true;
    private long count = 2;
    public Stopwatch clock = Stopwatch.StartNew();
}
