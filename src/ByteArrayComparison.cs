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
        fixed (byte* a = value)
        {
            // Result is in 0..Vector<byte>.Count-1, and 0 means the array data starts on a vector
            // boundary. With 16-byte vectors, an address ending in 0x28 (40) gives 8.
            return (int)((ulong)a % (uint)Vector<byte>.Count);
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
            int num = arrayLength / 8;
            var p1 = (ulong*)pa;
            var p2 = (ulong*)pb;
            while (i < num && p1[i] == p2[i])
                i++;
            // The word loop only finds the differing word, so the byte loop restarts at that
            // word's first byte. This makes the result depend on the first differing byte, not on
            // word byte order.
            if (i < num)
                pos += i * 8;
            else
                pos = 8 * num;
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
        fixed (byte* ptr1 = a, ptr2 = b)
        {
            var aa = (ulong*)ptr1;
            var bb = (ulong*)ptr2;
            return aa[0] == bb[0] && aa[1] == bb[1];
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
        fixed (byte* ptr1 = a, ptr2 = b)
        {
            var aa = (ulong*)ptr1;
            var bb = (ulong*)ptr2;
            if (aa[0] != bb[0] || aa[1] != bb[1])
                return false;
            // Bytes 16..19 are read as one uint after the two 8-byte words.
            var aaa = (uint*)(ptr1 + 16);
            var bbb = (uint*)(ptr2 + 16);
            return aaa[0] == bbb[0];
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
        fixed (byte* ptr1 = a, ptr2 = b)
        {
            var aa = (ulong*)ptr1;
            var bb = (ulong*)ptr2;
            return aa[3] == bb[3]
                && aa[2] == bb[2]
                && aa[1] == bb[1]
                && aa[0] == bb[0];
        }
    }
    /// <summary>
    /// Compare 128bit using MemoryMarshal
    /// </summary>
    public static bool EqualsSixteenSpan(byte[] byte0, byte[] byte1)
    {
        var span0 = byte0.AsSpan();
        var span1 = byte1.AsSpan();
        // The casts give Length/8 ulongs, so inputs shorter than 16 bytes make the span indexer
        // throw IndexOutOfRangeException.
        var aq = MemoryMarshal.Cast<byte, ulong>(span0);
        var bq = MemoryMarshal.Cast<byte, ulong>(span1);
        return aq[1] == bq[1]
               && aq[0] == bq[0];
    }
    /// <summary>
    /// Compare 160bit using MemoryMarshal
    /// </summary>
    public static bool EqualsTwentyBytesSpan(byte[] byte0, byte[] byte1)
    {
        var byte0Span = byte0.AsSpan();
        var byte1Span = byte1.AsSpan();
        var a32 = MemoryMarshal.Cast<byte, uint>(byte0Span);
        var b32 = MemoryMarshal.Cast<byte, uint>(byte1Span);
        // Element 4 covers bytes 16..19 and is checked before the first 16 bytes.
        if (a32[4] != b32[4])
            return false;
        var aq = MemoryMarshal.Cast<byte, ulong>(byte0Span);
        var bq = MemoryMarshal.Cast<byte, ulong>(byte1Span);
        return aq[1] == bq[1]
               && aq[0] == bq[0];
    }
    /// <summary>
    /// Compare 256bit using MemoryMarshal
    /// </summary>
    public static bool EqualsThirtyTwoSpan(byte[] byte0, byte[] byte1)
    {
        var span0 = byte0.AsSpan();
        var span1 = byte1.AsSpan();
        var aq = MemoryMarshal.Cast<byte, ulong>(span0);
        var bq = MemoryMarshal.Cast<byte, ulong>(span1);
        return aq[3] == bq[3]
               && aq[2] == bq[2]
               && aq[1] == bq[1]
               && aq[0] == bq[0];
    }
    /// <summary>
    /// Compare 256bit using <see cref="Vector{T}"/> when the hardware vector size allows it
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool EqualsVector(byte[] arr0, byte[] arr1)
    {
        // Vector<byte>.Count depends on the hardware. At 32 one load covers all bytes, at 16 two
        // loads at offsets 0 and 16 are needed, and other widths fall back to scalar words.
        if (Vector<byte>.Count == 32)
        {
            var v1 = new Vector<byte>(arr1, 0);
            return new Vector<byte>(arr0, 0) == v1;
        }
        if (Vector<byte>.Count == 16)
        {
            var high0 = new Vector<byte>(arr0, 16);
            var high1 = new Vector<byte>(arr1, 16);
            return high0 == high1
                   && new Vector<byte>(arr0, 0) == new Vector<byte>(arr1, 0);
        }
        return EqualsThirtyTwoBytes(arr0, arr1);
    }
    /// <summary>
    /// Just <see cref="MemoryExtensions.SequenceCompareTo{T}"/>
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool EqualsSpan(byte[] arr0, byte[] arr1)
    {
        // SequenceCompareTo also orders by length, so arrays of different length are never equal
        // here.
        return arr0.AsSpan().SequenceCompareTo(arr1) == 0;
    }
    /// <summary>
    /// Just <see cref="MemoryExtensions.SequenceEqual{T}"/>
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool EqualsSequence(byte[] arr0, byte[] arr1)
    {
        return arr0.AsSpan().SequenceEqual(arr1);
    }
    /// <summary>
    /// Just <see cref="MemoryExtensions.SequenceEqual{T}"/> with <see cref="Span{T}.Slice(int)"/>
    /// </summary>
    public static bool EqualsPrefix(byte[] arr0, byte[] arr1, int len)
    {
        // AsSpan(0, len) throws ArgumentOutOfRangeException when len exceeds either array's
        // length.
        return arr0.AsSpan(0, len).SequenceEqual(arr1.AsSpan(0, len));
    }

    /// <summary>
    /// Returns the offset of the first differing 8 byte block or byte, or -8 when equal.
    /// </summary>
    /// <param name="arrayLength">Input buffer length</param>
    public static unsafe int FindFirstDifference(byte[] a, byte[] b, int arrayLength)
    {
        // A differing word returns that word's start, not the exact byte. For arrayLength 20, a
        // difference at byte 13 returns 8, while one at byte 18 returns 18.
        fixed (byte* ptr1 = a, ptr2 = b)
        {
            int pos = 0;
            int i = 0;
            int num = arrayLength / 8;
            var p1 = (long*)ptr1;
            var p2 = (long*)ptr2;
            for (; i < num; i++)
            {
                if (p1[i] != p2[i])
                    return i * 8;
            }
            pos += i * 8;
            for (; pos < arrayLength; pos++)
            {
                if (ptr1[pos] != ptr2[pos])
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
    /// <param name="arr0">Length should be bigger or equal to len</param>
    /// <param name="arr1">Length should be bigger or equal to len</param>
    /// <param name="len">Count of bytes to compare</param>
    [Obsolete("Use SequenceEqual instead")]
    public static int FindFirstMismatchVector(byte[] arr0, byte[] arr1, int len)
    {
        if (len > arr0.Length)
            throw new IndexOutOfRangeException(ResourceLookup.GetString(1286));
        if (len > arr1.Length)
            throw new IndexOutOfRangeException(ResourceLookup.GetString(1287));
        // Rounds len down to whole vectors: len 50 with 16-byte vectors gives 48, leaving bytes
        // 48..49 for the scalar loop.
        var count = len / Vector<byte>.Count * Vector<byte>.Count;
        for (int i = 0; i < count; i += Vector<byte>.Count)
        {
            var v1 = new Vector<byte>(arr1, i);
            if (new Vector<byte>(arr0, i) != v1)
            {
                // This is the start of the differing vector block, not the exact byte.
                return i;
            }
        }
        for (int l = count; l < len; l++)
        {
            if (arr0[l] != arr1[l])
            {
                return l;
            }
        }
        // Equal inputs return minus the vector width, which is always negative.
        return -Vector<byte>.Count;
    }
}
