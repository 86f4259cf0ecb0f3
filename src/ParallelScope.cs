using System;
using System.Threading;
using NLog;

/// <summary>
/// Brackets every bulk file operation: <see cref="BeginOperation"/> when one starts, <see cref="EndOperation"/> when
/// it ends. When the last running one ends, the log is flushed, waiting at most the given time, so
/// the operation's trace is on disk. <see cref="StartHasFailed"/> records that the program failed
/// to start; the crash handler then only shows a message.
/// </summary>
internal static class ParallelScope
{
    private static int runningOperations;

    public static bool StartHasFailed { get; set; }

    public static void BeginOperation() => Interlocked.Increment(ref runningOperations);

    public static void EndOperation(TimeSpan flushTimeout)
    {
        if (Interlocked.Decrement(ref runningOperations) == 0)
        {
            LogManager.Flush(flushTimeout);
        }
    }
}
