using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Methods to compare byte arrays and inspect memory
/// </summary>
internal static class ByteArrayComparison
{
    /// <summary>
    /// Reads the base instance size stored in the type's method table
    /// </summary>
    public static int GetInstanceSize(object obj)
    {
        // The int at byte offset 4 of the type handle is read directly, so the result depends on
        // the runtime's internal type layout rather than a public API.
        return Marshal.ReadInt32(obj.GetType().TypeHandle.Value, 4);
    }
    /// <summary>
    /// Relative address of the fixed buffer compared to vector size
    /// </summary>
    /// <remarks>
    /// https://source.dot.net/#System.Private.CoreLib/src/libraries/System.Private.CoreLib/src/System/Numerics/Vector.cs,00c5fa8a8c442aaf
    /// </remarks>
    public static unsafe int GetAlignmentRemainder(byte[] value)
    {
        fixed (byte* start = value)
        {
            // Result is in 0..Vector<byte>.Count-1, and 0 means the array data starts on a vector
            // boundary. With 16-byte vectors, an address ending in 0x28 (40) gives 8.
            return (int)((ulong)start % (uint)Vector<byte>.Count);
        }
    }
    /// <summary>
    /// Compares a and b lexicographically.
    /// </summary>
    /// <param name="arrayLength">Input buffer length</param>
    public static unsafe int CompareBytes(byte[] a, byte[] b, int arrayLength)
    {
        // Both arrays must hold at least arrayLength bytes, because pointer reads are not bounds
        // checked.
        int pos = 0;
        fixed (byte* pa = a, pb = b)
        {
            int i = 0;
            // Compares whole 8-byte words first, then single bytes. For arrayLength 20, words
            // cover bytes 0..15 and the byte loop covers 16..19.
            int wordCount = arrayLength / 8;
            var wordsA = (ulong*)pa;
            var wordsB = (ulong*)pb;
            while (i < wordCount && wordsA[i] == wordsB[i])
                i++;
            // The word loop only finds the differing word, so the byte loop restarts at that
            // word's first byte. This makes the result depend on the first differing byte, not on
            // word byte order.
            if (i < wordCount)
                pos += i * 8;
            else
                pos = 8 * wordCount;
            for (; pos < arrayLength; pos++)
            {
                if (pa[pos] != pb[pos])
                {
                    if (pa[pos] < pb[pos])
                        return -1;
                    else
                        return 1;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Picks a fixed size comparison for known lengths. Inlineable.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool EqualsSized(byte[] a, byte[] b, int arrayLength)
    {
        bool result;
        // Case labels are byte counts: 16, 32 and 20.
        switch (arrayLength)
        {
            case 128 / 8:
                result = EqualsSixteenBytes(a, b);
                break;
            case 256 / 8:
                result = EqualsVector(a, b);
                break;
            case 160 / 8:
                result = EqualsTwentyBytes(a, b);
                break;
            default:
                // FindFirstDifference returns -8 when equal, so any negative value means equal.
                result = FindFirstDifference(a, b, arrayLength) < 0;
                break;
        }
        return result;
    }
    /// <summary>
    /// <see cref="Enumerable.SequenceEqual{TSource}(IEnumerable{TSource}, IEnumerable{TSource})"/> using byte arrays
    /// </summary>
    public static bool BytesEqual(byte[] a, byte[] b)
    {
        // Arrays of different length differ, as with SequenceEqual.
        if (a.Length != b.Length)
            return false;
        for (int i = 0; i < a.Length; i++)
            if (a[i] != b[i])
                return false;
        return true;
    }
    /// <summary>
    /// 128bit fixed pointer compare
    /// </summary>
    /// <param name="a">Length should be bigger or equal to 16 bytes</param>
    /// <param name="b">Length should be bigger or equal to 16 bytes</param>
    public static unsafe bool EqualsSixteenBytes(byte[] a, byte[] b)
    {
        if (a.Length < 16)
            throw new ArgumentException(ResourceLookup.GetString(1280));
        if (b.Length < 16)
            throw new ArgumentException(ResourceLookup.GetString(1281));
        fixed (byte* pa = a, pb = b)
        {
            var wordsA = (ulong*)pa;
            var wordsB = (ulong*)pb;
            return wordsA[0] == wordsB[0] && wordsA[1] == wordsB[1];
        }
    }
    /// <summary>
    /// 160bit fixed pointer compare
    /// </summary>
    /// <param name="a">Length should be bigger or equal to 20 bytes</param>
    /// <param name="b">Length should be bigger or equal to 20 bytes</param>
    public static unsafe bool EqualsTwentyBytes(byte[] a, byte[] b)
    {
        if (a.Length < 20)
            throw new ArgumentException(ResourceLookup.GetString(1282));
        if (b.Length < 20)
            throw new ArgumentException(ResourceLookup.GetString(1283));
        fixed (byte* pa = a, pb = b)
        {
            var wordsA = (ulong*)pa;
            var wordsB = (ulong*)pb;
            if (wordsA[0] != wordsB[0] || wordsA[1] != wordsB[1])
                return false;
            // Bytes 16..19 are read as one uint after the two 8-byte words.
            var tailA = (uint*)(pa + 16);
            var tailB = (uint*)(pb + 16);
            return tailA[0] == tailB[0];
        }
    }
    /// <summary>
    /// 256 bit fixed pointer compare
    /// </summary>
    /// <param name="a">Length should be bigger or equal to 32 bytes</param>
    /// <param name="b">Length should be bigger or equal to 32 bytes</param>
    public static unsafe bool EqualsThirtyTwoBytes(byte[] a, byte[] b)
    {
        if (a.Length < 32)
            throw new ArgumentException(ResourceLookup.GetString(1284));
        if (b.Length < 32)
            throw new ArgumentException(ResourceLookup.GetString(1285));
        fixed (byte* pa = a, pb = b)
        {
            var wordsA = (ulong*)pa;
            var wordsB = (ulong*)pb;
            return wordsA[3] == wordsB[3]
                && wordsA[2] == wordsB[2]
                && wordsA[1] == wordsB[1]
                && wordsA[0] == wordsB[0];
        }
    }
    /// <summary>
    /// Compare 128bit using MemoryMarshal
    /// </summary>
    public static bool EqualsSixteenSpan(byte[] a, byte[] b)
    {
        var spanA = a.AsSpan();
        var spanB = b.AsSpan();
        // The casts give Length/8 ulongs, so inputs shorter than 16 bytes make the span indexer
        // throw IndexOutOfRangeException.
        var wordsA = MemoryMarshal.Cast<byte, ulong>(spanA);
        var wordsB = MemoryMarshal.Cast<byte, ulong>(spanB);
        return wordsA[1] == wordsB[1]
               && wordsA[0] == wordsB[0];
    }
    /// <summary>
    /// Compare 160bit using MemoryMarshal
    /// </summary>
    public static bool EqualsTwentyBytesSpan(byte[] a, byte[] b)
    {
        var spanA = a.AsSpan();
        var spanB = b.AsSpan();
        var intsA = MemoryMarshal.Cast<byte, uint>(spanA);
        var intsB = MemoryMarshal.Cast<byte, uint>(spanB);
        // Element 4 covers bytes 16..19 and is checked before the first 16 bytes.
        if (intsA[4] != intsB[4])
            return false;
        var wordsA = MemoryMarshal.Cast<byte, ulong>(spanA);
        var wordsB = MemoryMarshal.Cast<byte, ulong>(spanB);
        return wordsA[1] == wordsB[1]
               && wordsA[0] == wordsB[0];
    }
    /// <summary>
    /// Compare 256bit using MemoryMarshal
    /// </summary>
    public static bool EqualsThirtyTwoSpan(byte[] a, byte[] b)
    {
        var spanA = a.AsSpan();
        var spanB = b.AsSpan();
        var wordsA = MemoryMarshal.Cast<byte, ulong>(spanA);
        var wordsB = MemoryMarshal.Cast<byte, ulong>(spanB);
        return wordsA[3] == wordsB[3]
               && wordsA[2] == wordsB[2]
               && wordsA[1] == wordsB[1]
               && wordsA[0] == wordsB[0];
    }
    /// <summary>
    /// Compare 256bit using <see cref="Vector{T}"/> when the hardware vector size allows it
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool EqualsVector(byte[] a, byte[] b)
    {
        // Vector<byte>.Count depends on the hardware. At 32 one load covers all bytes, at 16 two
        // loads at offsets 0 and 16 are needed, and other widths fall back to scalar words.
        if (Vector<byte>.Count == 32)
        {
            var vectorB = new Vector<byte>(b, 0);
            return new Vector<byte>(a, 0) == vectorB;
        }
        if (Vector<byte>.Count == 16)
        {
            var highA = new Vector<byte>(a, 16);
            var highB = new Vector<byte>(b, 16);
            return highA == highB
                   && new Vector<byte>(a, 0) == new Vector<byte>(b, 0);
        }
        return EqualsThirtyTwoBytes(a, b);
    }
    /// <summary>
    /// Just <see cref="MemoryExtensions.SequenceCompareTo{T}"/>
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool EqualsSpan(byte[] a, byte[] b)
    {
        // SequenceCompareTo also orders by length, so arrays of different length are never equal
        // here.
        return a.AsSpan().SequenceCompareTo(b) == 0;
    }
    /// <summary>
    /// Just <see cref="MemoryExtensions.SequenceEqual{T}"/>
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool EqualsSequence(byte[] a, byte[] b)
    {
        return a.AsSpan().SequenceEqual(b);
    }
    /// <summary>
    /// Just <see cref="MemoryExtensions.SequenceEqual{T}"/> with <see cref="Span{T}.Slice(int)"/>
    /// </summary>
    public static bool EqualsPrefix(byte[] a, byte[] b, int len)
    {
        // AsSpan(0, len) throws ArgumentOutOfRangeException when len exceeds either array's
        // length.
        return a.AsSpan(0, len).SequenceEqual(b.AsSpan(0, len));
    }

    /// <summary>
    /// Returns the offset of the first differing 8 byte block or byte, or -8 when equal.
    /// </summary>
    /// <param name="arrayLength">Input buffer length</param>
    public static unsafe int FindFirstDifference(byte[] a, byte[] b, int arrayLength)
    {
        // A differing word returns that word's start, not the exact byte. For arrayLength 20, a
        // difference at byte 13 returns 8, while one at byte 18 returns 18.
        fixed (byte* pa = a, pb = b)
        {
            int pos = 0;
            int i = 0;
            int wordCount = arrayLength / 8;
            var wordsA = (long*)pa;
            var wordsB = (long*)pb;
            for (; i < wordCount; i++)
            {
                if (wordsA[i] != wordsB[i])
                    return i * 8;
            }
            pos += i * 8;
            for (; pos < arrayLength; pos++)
            {
                if (pa[pos] != pb[pos])
                {
                    return pos;
                }
            }
        }
        return -8;
    }
    /// <summary>
    /// Compares a and b from start, returns the offset of the first difference or minus the vector size when equal.
    /// </summary>
    /// <param name="a">Length should be bigger or equal to len</param>
    /// <param name="b">Length should be bigger or equal to len</param>
    /// <param name="len">Count of bytes to compare</param>
    [Obsolete("Use SequenceEqual instead")]
    public static int FindFirstMismatchVector(byte[] a, byte[] b, int len)
    {
        if (len > a.Length)
            throw new IndexOutOfRangeException(ResourceLookup.GetString(1286));
        if (len > b.Length)
            throw new IndexOutOfRangeException(ResourceLookup.GetString(1287));
        // Rounds len down to whole vectors: len 50 with 16-byte vectors gives 48, leaving bytes
        // 48..49 for the scalar loop.
        var count = len / Vector<byte>.Count * Vector<byte>.Count;
        for (int i = 0; i < count; i += Vector<byte>.Count)
        {
            var vectorB = new Vector<byte>(b, i);
            if (new Vector<byte>(a, i) != vectorB)
            {
                // This is the start of the differing vector block, not the exact byte.
                return i;
            }
        }
        for (int l = count; l < len; l++)
        {
            if (a[l] != b[l])
            {
                return l;
            }
        }
        // Equal inputs return minus the vector width, which is always negative.
        return -Vector<byte>.Count;
    }
}
