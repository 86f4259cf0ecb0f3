/*
 * Benchmarks the byte comparison routines and a checksum scan, and collects the timing messages in
 * one shared static list. RunBenchmarks runs three phases on all-zero buffers of 64 KiB, 20 bytes
 * and 32 bytes. Within each phase, every routine is first warmed up and then timed over the same
 * iteration count. RunChecksumBenchmark times a single Compute call over a 2 MiB buffer. Both
 * methods append to the same results list, and neither reads it, so they can run in either order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

/// <summary>
/// Times the byte comparison and checksum routines. Each result is formatted in milliseconds,
/// logged, printed to the console and kept in results.
/// </summary>
internal static class CodecBenchmark
{
    /// <summary>
    /// Without optimisation, the JIT keeps the calls whose results are discarded, so the timed
    /// loops are not emptied.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
    public static void RunBenchmarks()
    {
        // Both buffers stay all zero, so every comparison runs over equal arrays and cannot stop
        // at an early difference.
        var left = new byte[0x10000];
        var right = new byte[0x10000];
        // 80,000 passes over 64 KiB compare about 5.2 GB per routine.
        var iterations = 80000;

        // One untimed call per routine makes the JIT compile it before its timer starts.
        _ = ByteArrayComparison.FindFirstDifference(left, right, left.Length);
        _ = ByteArrayComparison.EqualsPrefix(left, right, left.Length);
        // The millisecond conversion below divides ElapsedTicks by Stopwatch.Frequency, so it
        // treats this timer's ticks as Stopwatch ticks.
        var largeDifferenceTimer = ElapsedTimer.StartNew();
        for (var i = 0; i < iterations; i++)
        {
            _ = ByteArrayComparison.FindFirstDifference(left, right, left.Length);
        }

        largeDifferenceTimer.Stop();
        // Ticks are converted to milliseconds: 2,500,000 ticks at a frequency of 10,000,000 give
        // 250 ms.
        var largeDifferenceMessage = string.Format(ResourceLookup.GetString(37), ResourceLookup.GetString(38), 1000d * largeDifferenceTimer.ElapsedTicks / Stopwatch.Frequency);
        results.Add(largeDifferenceMessage);
        AppLog.Log.Info(largeDifferenceMessage);
        Console.WriteLine(largeDifferenceMessage);
        var largePrefixTimer = ElapsedTimer.StartNew();
        for (var i = 0; i < iterations; i++)
        {
            _ = ByteArrayComparison.EqualsPrefix(left, right, left.Length);
        }

        largePrefixTimer.Stop();
        var largePrefixMessage = string.Format(ResourceLookup.GetString(37), ResourceLookup.GetString(39), 1000d * largePrefixTimer.ElapsedTicks / Stopwatch.Frequency);
        results.Add(largePrefixMessage);
        AppLog.Log.Info(largePrefixMessage);
        Console.WriteLine(largePrefixMessage);

        // Replacing both arrays starts the 20-byte phase, and the 64 KiB buffers become
        // unreachable. The warm-ups that follow compile the routines this phase introduces.
        left = new byte[20];
        right = new byte[20];
        _ = ByteArrayComparison.EqualsTwentyBytesSpan(left, right);
        _ = ByteArrayComparison.EqualsSixteenSpan(left, right);
        _ = ByteArrayComparison.EqualsSequence(left, right);
        _ = ByteArrayComparison.CompareBytes(left, right, left.Length);
        // One million calls per routine for the 20-byte and 32-byte cases.
        iterations = 0xf4240;

        var twentyBytesTimer = ElapsedTimer.StartNew();
        for (var i = 0; i < iterations; i++)
        {
            _ = ByteArrayComparison.EqualsTwentyBytesSpan(left, right);
        }

        twentyBytesTimer.Stop();
        var twentyBytesMessage = string.Format(ResourceLookup.GetString(37), ResourceLookup.GetString(40), 1000d * twentyBytesTimer.ElapsedTicks / Stopwatch.Frequency);
        results.Add(twentyBytesMessage);
        AppLog.Log.Info(twentyBytesMessage);
        Console.WriteLine(twentyBytesMessage);
        var twentySequenceTimer = ElapsedTimer.StartNew();
        for (var i = 0; i < iterations; i++)
        {
            _ = ByteArrayComparison.EqualsSequence(left, right);
        }

        twentySequenceTimer.Stop();
        var twentySequenceMessage = string.Format(ResourceLookup.GetString(37), ResourceLookup.GetString(39), 1000d * twentySequenceTimer.ElapsedTicks / Stopwatch.Frequency);
        results.Add(twentySequenceMessage);
        AppLog.Log.Info(twentySequenceMessage);
        Console.WriteLine(twentySequenceMessage);
        var twentyCompareTimer = ElapsedTimer.StartNew();
        for (var i = 0; i < iterations; i++)
        {
            // The literal 20 must match the buffer size set above. If the arrays are resized
            // without changing it, only part of each buffer is compared.
            _ = ByteArrayComparison.CompareBytes(left, right, 20);
        }

        twentyCompareTimer.Stop();
        // The 20-byte phase switches to template 41, so its lines use a different wording from the
        // 64 KiB phase while reusing the same labels.
        var twentyCompareMessage = string.Format(ResourceLookup.GetString(41), ResourceLookup.GetString(42), 1000d * twentyCompareTimer.ElapsedTicks / Stopwatch.Frequency);
        results.Add(twentyCompareMessage);
        AppLog.Log.Info(twentyCompareMessage);
        Console.WriteLine(twentyCompareMessage);
        var twentyDifferenceTimer = ElapsedTimer.StartNew();
        for (var i = 0; i < iterations; i++)
        {
            // FindFirstDifference was already warmed up and timed in the 64 KiB phase, so it gets
            // no second warm-up here.
            _ = ByteArrayComparison.FindFirstDifference(left, right, 20);
        }

        twentyDifferenceTimer.Stop();
        var twentyDifferenceMessage = string.Format(ResourceLookup.GetString(41), ResourceLookup.GetString(38), 1000d * twentyDifferenceTimer.ElapsedTicks / Stopwatch.Frequency);
        results.Add(twentyDifferenceMessage);
        AppLog.Log.Info(twentyDifferenceMessage);
        Console.WriteLine(twentyDifferenceMessage);

        // The iteration count is still one million from the 20-byte phase, so the 20-byte and
        // 32-byte timings can be compared directly.
        left = new byte[32];
        right = new byte[32];
        _ = ByteArrayComparison.EqualsVector(left, right);
        _ = ByteArrayComparison.EqualsThirtyTwoSpan(left, right);
        _ = ByteArrayComparison.EqualsSequence(left, right);
        _ = ByteArrayComparison.BytesEqual(left, right);
        var vectorTimer = ElapsedTimer.StartNew();
        for (var i = 0; i < iterations; i++)
        {
            _ = ByteArrayComparison.EqualsVector(left, right);
        }

        vectorTimer.Stop();
        var vectorMessage = string.Format(ResourceLookup.GetString(43), ResourceLookup.GetString(44), 1000d * vectorTimer.ElapsedTicks / Stopwatch.Frequency);
        results.Add(vectorMessage);
        AppLog.Log.Info(vectorMessage);
        Console.WriteLine(vectorMessage);
        var thirtyTwoSpanTimer = ElapsedTimer.StartNew();
        for (var i = 0; i < iterations; i++)
        {
            _ = ByteArrayComparison.EqualsThirtyTwoSpan(left, right);
        }

        thirtyTwoSpanTimer.Stop();
        var thirtyTwoSpanMessage = string.Format(ResourceLookup.GetString(43), ResourceLookup.GetString(45), 1000d * thirtyTwoSpanTimer.ElapsedTicks / Stopwatch.Frequency);
        results.Add(thirtyTwoSpanMessage);
        AppLog.Log.Info(thirtyTwoSpanMessage);
        Console.WriteLine(thirtyTwoSpanMessage);
        var thirtyTwoSequenceTimer = ElapsedTimer.StartNew();
        for (var i = 0; i < iterations; i++)
        {
            _ = ByteArrayComparison.EqualsSequence(left, right);
        }

        thirtyTwoSequenceTimer.Stop();
        var thirtyTwoSequenceMessage = string.Format(ResourceLookup.GetString(43), ResourceLookup.GetString(39), 1000d * thirtyTwoSequenceTimer.ElapsedTicks / Stopwatch.Frequency);
        results.Add(thirtyTwoSequenceMessage);
        AppLog.Log.Info(thirtyTwoSequenceMessage);
        Console.WriteLine(thirtyTwoSequenceMessage);
        // BytesEqual alone uses template 46, which keeps its line apart from the three 32-byte
        // routines that use template 43.
        var bytesEqualTimer = ElapsedTimer.StartNew();
        for (var i = 0; i < iterations; i++)
        {
            _ = ByteArrayComparison.BytesEqual(left, right);
        }

        bytesEqualTimer.Stop();
        var bytesEqualMessage = string.Format(ResourceLookup.GetString(46), ResourceLookup.GetString(47), 1000d * bytesEqualTimer.ElapsedTicks / Stopwatch.Frequency);
        results.Add(bytesEqualMessage);
        AppLog.Log.Info(bytesEqualMessage);
        Console.WriteLine(bytesEqualMessage);
    }

    /// <summary>
    /// Compute is called only once, and its result is printed, so a discarded call is not a concern
    /// and the method needs no NoOptimization attribute.
    /// </summary>
    public static void RunChecksumBenchmark()
    {
        // A 2 MiB buffer that is zero except for the marker in its last two bytes.
        var buffer = new byte[2097152];
        // Placing the marker in the last two bytes means Compute meets it only at the very end of
        // the buffer. Checksum.Marker must hold at least two bytes, or these lines throw
        // IndexOutOfRangeException.
        buffer[buffer.Length - 2] = Checksum.Marker[0];
        buffer[buffer.Length - 1] = Checksum.Marker[1];
        // This timing has no warm-up call, so it includes the first-call cost of Compute.
        var stopwatch = Stopwatch.StartNew();
        // A single call gives one sample, so this timing varies far more between runs than the
        // looped timings above.
        var markerIndex = Checksum.Compute(buffer, buffer.Length, Checksum.Marker);
        stopwatch.Stop();
        // Template 48 takes the milliseconds first and the value returned by Compute second. This
        // is the reverse of the label-then-time order used in RunBenchmarks.
        var message = string.Format(ResourceLookup.GetString(48), 1000.0 * stopwatch.ElapsedTicks / Stopwatch.Frequency, markerIndex);
        results.Add(message);
        AppLog.Log.Info(message);
        Console.WriteLine(message);
    }

    /// <summary>
    /// Grows with every run and is never cleared here.
    /// </summary>
    private static readonly List<string> results = [];
}
