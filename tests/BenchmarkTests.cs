/*
 * Runs the codec and checksum benchmarks with the console redirected into a string, counts the
 * printed lines, then checks that the compared byte routine treats a prefix as unequal.
 */
using System;
using System.IO;
using Xunit;

public class BenchmarkTests
{
    [Fact]
    public void CodecBenchmarksRunAndPrintOneLinePerRoutine()
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            CodecBenchmark.RunBenchmarks();
            CodecBenchmark.RunChecksumBenchmark();
        }
        finally
        {
            Console.SetOut(console);
        }
        // Empty entries are dropped, so a trailing newline adds no count; the two runs together
        // must print 11 lines.
        Assert.Equal(11, output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Length);
        // The benchmarked comparison answers as SequenceEqual does: a prefix is not equal.
        Assert.False(ByteArrayComparison.BytesEqual(new byte[] { 1, 2 }, new byte[] { 1 }));
    }
}
