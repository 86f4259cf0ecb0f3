using System;
using System.Runtime.CompilerServices;

namespace System;

/// <summary>Represent a range has start and end indexes.</summary>
internal readonly struct Range : IEquatable<Range>
{
    /// <summary>
    /// Start is inclusive and end is exclusive. Their order is checked only in GetOffsetAndLength.
    /// </summary>
    private readonly Index start;

    private readonly Index end;

    /// <summary>Represent the inclusive start index of the Range.</summary>
    public Index Start => this.start;

    /// <summary>Represent the exclusive end index of the Range.</summary>
    public Index End => this.end;

    /// <summary>Construct a Range object using the start and end indexes.</summary>
    /// <param name="start">Represent the inclusive start index of the range.</param>
    /// <param name="end">Represent the exclusive end index of the range.</param>
    public Range(Index start, Index end)
    {
        this.start = start;
        this.end = end;
    }

    /// <summary>Indicates whether the current Range object is equal to another object of the same type.</summary>
    /// <param name="value">An object to compare with this object</param>
    public override bool Equals(object value) => value is Range r && r.Start.Equals(this.Start) && r.End.Equals(this.End);

    /// <summary>Indicates whether the current Range object is equal to another Range object.</summary>
    /// <param name="other">An object to compare with this object</param>
    public bool Equals(Range other) => other.Start.Equals(this.Start) && other.End.Equals(this.End);

    /// <summary>Returns the hash code for this instance.</summary>
    public override int GetHashCode() => this.Start.GetHashCode() * 31 + this.End.GetHashCode();

    /// <summary>Converts the value of the current Range object to its equivalent string representation.</summary>
    public override string ToString() => this.Start.ToString() + ".." + this.End.ToString();

    /// <summary>Create a Range object starting from start index to the end of the collection.</summary>
    public static Range StartingAt(Index start) => new Range(start, Index.End);

    /// <summary>Create a Range object starting from first element in the collection to the end Index.</summary>
    public static Range EndingAt(Index end) => new Range(Index.Start, end);

    /// <summary>Create a Range object starting from first element to the end.</summary>
    public static Range All => new Range(Index.Start, Index.End);

    /// <summary>Calculate the start offset and length of range object using a collection length.</summary>
    /// <param name="length">The length of the collection that the range will be used with. length has to be a positive value.</param>
    /// <remarks>
    /// For performance reason, we don't validate the input length parameter against negative values.
    /// It is expected Range will be used with collections which always have non negative length/count.
    /// </remarks>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public (int Offset, int Length) GetOffsetAndLength(int length)
    {
        // Example: with length 10, range 2..^3 gives start 2 and end 7, so the result is (2, 5).
        int start;
        Index startIndex = this.Start;
        if (startIndex.IsFromEnd)
            start = length - startIndex.Value;
        else
            start = startIndex.Value;

        int end;
        Index endIndex = this.End;
        if (endIndex.IsFromEnd)
            end = length - endIndex.Value;
        else
            end = endIndex.Value;

        // The uint casts turn negatives into huge values, so one test rejects a negative start or
        // end, an end past length, and a start after end. For example, ^11 on length 10 gives -1
        // and throws.
        if ((uint)end > (uint)length || (uint)start > (uint)end)
            throw new ArgumentOutOfRangeException(ResourceLookup.GetString(9));

        // Length is 0 when start equals end, as in 4..4.
        return (start, end - start);
    }
}
