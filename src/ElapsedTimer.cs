/*
 * Measures elapsed time with the performance counter, adding up ticks across Start and Stop pairs
 * and converting them to milliseconds, microseconds or a TimeSpan. As a struct it is copied on
 * assignment, so stopping a copy leaves the original running.
 */
using System;
using System.Runtime.CompilerServices;

public struct ElapsedTimer
{
    public static readonly bool IsHighResolution;

    public static readonly long frequency;

    public static readonly double TicksToMilliseconds;

    /// <summary>
    /// Zero marks a stopped timer. IsRunning relies on a running timer's counter value being
    /// positive.
    /// </summary>
    private long startTimestamp;

    private long elapsedTicks;

    public bool IsRunning => startTimestamp > 0L;

    static ElapsedTimer()
    {
        if (!ArchiveReader.NativeMethods.QueryPerformanceFrequency(out frequency))
        {
            TicksToMilliseconds = 1d;
        }

        IsHighResolution = true;
        // Converts counter ticks to milliseconds. At a frequency of 10,000,000 this is 0.0001, so
        // 25,000 ticks read as 2.5 ms and 2,500 microseconds.
        TicksToMilliseconds = 1000d / frequency;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ElapsedTimer StartNew()
    {
        var timer = default(ElapsedTimer);
        ArchiveReader.NativeMethods.QueryPerformanceCounter(out timer.startTimestamp);
        return timer;
    }

    public long ElapsedTicks
    {
        get
        {
            if (IsRunning)
            {
                ArchiveReader.NativeMethods.QueryPerformanceCounter(out long now);
                // Adds the ticks of the current run to those kept by earlier Stop calls, without
                // stopping the timer.
                return elapsedTicks - startTimestamp + now;
            }

            return elapsedTicks;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Start()
    {
        // Start on a running timer is ignored. Starting again after Stop keeps the ticks already
        // counted instead of resetting them.
        if (!IsRunning)
        {
            ArchiveReader.NativeMethods.QueryPerformanceCounter(out startTimestamp);
        }
    }

    public long Stop()
    {
        if (IsRunning)
        {
            ArchiveReader.NativeMethods.QueryPerformanceCounter(out long now);
            elapsedTicks += now - startTimestamp;
            startTimestamp = 0L;
        }

        return elapsedTicks;
    }

    public double ElapsedMilliseconds => ElapsedTicks * TicksToMilliseconds;

    public double ElapsedMicroseconds => 1000L * ElapsedTicks * TicksToMilliseconds;

    public TimeSpan Elapsed => TimeSpan.FromMilliseconds(ElapsedMilliseconds);

    public override string ToString()
    {
        return string.Format("{0}: {1}, {2}: {3}, {4}: {5}, {6}: {7}",
                             nameof(ElapsedTicks), ElapsedTicks,
                             nameof(ElapsedMilliseconds), ElapsedMilliseconds,
                             nameof(ElapsedMicroseconds), ElapsedMicroseconds,
                             nameof(Elapsed), Elapsed);
    }
}
