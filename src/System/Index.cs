using System;
using System.Runtime.CompilerServices;

namespace System;

/// <summary>Represents a type that can be used to index a collection either from the start or the end.</summary>
internal readonly struct Index : IEquatable<Index>
{
    /// <summary>
    /// From-start indexes are stored as the value. From-end indexes are stored as its bitwise
    /// complement, so ^0 is -1 and ^3 is -4. The sign is the only flag.
    /// </summary>
    private readonly int rawValue;

    /// <summary>Construct an Index using a value and indicating if the index is from the start or from the end.</summary>
    /// <param name="value">The index value. it has to be nonnegative.</param>
    /// <param name="fromEnd">Indicating if the index is from the start or from the end.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Index(int value, bool fromEnd = false)
    {
        if (value < 0)
            throw new ArgumentOutOfRangeException(ResourceLookup.GetString(7), ResourceLookup.GetString(8));

        // The complement maps 0, 1, 2 to -1, -2, -3, so it never collides with a from-start value.
        this.rawValue = fromEnd ? ~value : value;
    }

    /// <summary>
    /// Skips validation. Used for Start (raw 0) and End (raw -1, which is ^0).
    /// </summary>
    private Index(int value) => this.rawValue = value;

    public static Index Start => new Index(0);

    public static Index End => new Index(-1);

    /// <summary>Create an Index from the start at the given position.</summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Index FromStart(int value)
    {
        if(value < 0)
            throw new ArgumentOutOfRangeException(ResourceLookup.GetString(7), ResourceLookup.GetString(8));

        return new Index(value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Index FromEnd(int value)
    {
        if(value < 0)
            throw new ArgumentOutOfRangeException(ResourceLookup.GetString(7), ResourceLookup.GetString(8));

        return new Index(~value);
    }

    public int Value
    {
        get
        {
            // Complementing again undoes the encoding: raw -4 gives 3.
            if (this.rawValue < 0) return ~this.rawValue;
            return this.rawValue;
        }
    }

    public bool IsFromEnd => this.rawValue < 0;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int GetOffset(int length)
    {
        // For from-end indexes, ~value + length + 1 equals length - value. For ^2 on length 5, raw
        // -3 plus 6 gives 3. Nothing checks bounds, so ^7 on length 5 gives -2.
        int result = this.rawValue;
        if (this.IsFromEnd)
            result += length + 1;
        return result;
    }

    /// <summary>Indicates whether the current Index object is equal to another object of the same type.</summary>
    /// <param name="value">An object to compare with this object</param>
    public override bool Equals(object value) => value is Index index && this.rawValue == index.rawValue;

    /// <summary>Indicates whether the current Index object is equal to another Index object.</summary>
    /// <param name="other">An object to compare with this object</param>
    public bool Equals(Index other) => this.rawValue == other.rawValue;

    /// <summary>Returns the hash code for this instance.</summary>
    public override int GetHashCode() => this.rawValue;

    /// <summary>Converts integer number to an Index.</summary>
    public static Index FromInt(int value) => Index.FromStart(value);

    /// <summary>Converts the value of the current Index object to its equivalent string representation.</summary>
    public override string ToString()
    {
        if (this.IsFromEnd)
            return string.Format("^{0}", (uint)this.Value);
        return ((uint)this.Value).ToString();
    }
}
