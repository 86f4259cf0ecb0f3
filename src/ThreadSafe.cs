using System;
using System.Threading;

/// <summary>
/// The thread safe int.
/// </summary>
internal sealed class Counter
{
	/// <summary>
	/// The backing value.
	/// </summary>
	private int _value;

	/// <summary>
	/// Gets the value.
	/// </summary>
	public int Value => _value;

	/// <summary>
	/// Initializes a new instance of the <see cref="Counter" /> class.
	/// </summary>
	public Counter()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Counter" /> class.
	/// </summary>
	/// <param name="initValue">
	/// The init value.
	/// </param>
	public Counter(int initValue)
	{
		_value = initValue;
	}

	/// <summary>
	/// Resets the value to zero.
	/// </summary>
	public void Reset()
	{
		_value = 0;
	}

	/// <summary>
	/// The increment.
	/// </summary>
	/// <returns>
	/// The <see cref="int"/>.
	/// </returns>
	public int Increment()
	{
		// Interlocked returns the value after the change, so each concurrent caller gets a
		// distinct result. Past int.MaxValue it wraps to int.MinValue without throwing.
		return Interlocked.Increment(ref _value);
	}

	/// <summary>
	/// The decrement.
	/// </summary>
	/// <returns>
	/// The <see cref="int"/>.
	/// </returns>
	public int Decrement()
	{
		return Interlocked.Decrement(ref _value);
	}

	public int Add(int amount)
	{
		// Returns the value after adding, and a negative argument subtracts. Example: value 5,
		// Add(-2) returns 3.
		return Interlocked.Add(ref _value, amount);
	}

	/// <summary>
	/// The addition.
	/// </summary>
	/// <param name="left">
	/// The left operand.
	/// </param>
	/// <param name="right">
	/// The right operand.
	/// </param>
	/// <returns>
	/// The <see cref="Counter"/>.
	/// </returns>
	public static Counter Plus(Counter left, Counter right)
	{
		// Returns a new counter and leaves both arguments unchanged. Example: 7 and 5 give a
		// counter holding 12.
		return new Counter(left.Value + right.Value);
	}

	/// <summary>
	/// The subtraction.
	/// </summary>
	/// <param name="left">
	/// The left operand.
	/// </param>
	/// <param name="right">
	/// The right operand.
	/// </param>
	/// <returns>
	/// The <see cref="Counter"/>.
	/// </returns>
	public static Counter Minus(Counter left, Counter right)
	{
		// Example: 10 minus 4 gives a new counter holding 6, and a negative result is kept as it
		// is.
		return new Counter(left.Value - right.Value);
	}

	/// <summary>
	/// These comparisons take a plain number, so a counter can be tested against a limit without
	/// building a second counter. Example: with value 3, IsAtMost(c, 3) is true and IsBelow(c, 3)
	/// is false.
	/// </summary>
	public static bool IsEqual(Counter counter, int value)
	{
		return counter._value == value;
	}

	public static bool IsNotEqual(Counter counter, int value)
	{
		return counter._value != value;
	}

	public static bool IsAtMost(Counter counter, int value)
	{
		return counter._value <= value;
	}

	public static bool IsAtLeast(Counter counter, int value)
	{
		return counter._value >= value;
	}

	public static bool IsBelow(Counter counter, int value)
	{
		return counter._value < value;
	}

	public static bool IsAbove(Counter counter, int value)
	{
		return counter._value > value;
	}

	/// <summary>
	/// The to string.
	/// </summary>
	/// <returns>
	/// The <see cref="string"/>.
	/// </returns>
	public override string ToString()
	{
		return _value.ToString();
	}

	/// <summary>
	/// The to string.
	/// </summary>
	/// <param name="format">
	/// The format.
	/// </param>
	/// <returns>
	/// The <see cref="string"/>.
	/// </returns>
	public string ToString(string format)
	{
		// format is an int format string applied under the current culture. Example: with an en-US
		// culture, "N0" turns 1234567 into "1,234,567".
		return _value.ToString(format);
	}

	/// <summary>
	/// The to string.
	/// </summary>
	/// <param name="format">
	/// The format.
	/// </param>
	/// <param name="provider">
	/// The format provider.
	/// </param>
	/// <returns>
	/// The <see cref="string"/>.
	/// </returns>
	public string ToString(string format, IFormatProvider provider)
	{
		return _value.ToString(format, provider);
	}

	/// <summary>
	/// The equals.
	/// </summary>
	/// <param name="obj">
	/// The obj.
	/// </param>
	/// <returns>
	/// The <see cref="bool"/>.
	/// </returns>
	public override bool Equals(object obj)
	{
		return obj is Counter other ? _value == other._value : _value.Equals(obj);
	}

	/// <summary>
	/// The get hash code.
	/// </summary>
	/// <returns>
	/// The <see cref="int"/>.
	/// </returns>
	public override int GetHashCode()
	{
		return _value.GetHashCode();
	}
}

/// <summary>
/// The thread safe long.
/// </summary>
internal sealed class LongCounter : IFormattable
{
	/// <summary>
	/// The backing value.
	/// </summary>
	private long _value;

	/// <summary>
	/// Gets the value.
	/// </summary>
	public long Value => _value;

	/// <summary>
	/// Initializes a new instance of the <see cref="LongCounter" /> class.
	/// </summary>
	public LongCounter()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="LongCounter" /> class.
	/// </summary>
	/// <param name="initValue">
	/// The init value.
	/// </param>
	public LongCounter(long initValue)
	{
		_value = initValue;
	}

	/// <summary>
	/// Resets the value to zero.
	/// </summary>
	public void Reset()
	{
		_value = 0L;
	}

	/// <summary>
	/// The increment.
	/// </summary>
	/// <returns>
	/// The <see cref="long"/>.
	/// </returns>
	public long Increment()
	{
		// Same rule as the int counter: returns the new value, and past long.MaxValue it wraps to
		// long.MinValue.
		return Interlocked.Increment(ref _value);
	}

	/// <summary>
	/// The decrement.
	/// </summary>
	/// <returns>
	/// The <see cref="long"/>.
	/// </returns>
	public long Decrement()
	{
		return Interlocked.Decrement(ref _value);
	}

	public long Add(long amount)
	{
		// Returns the total after adding, and a negative argument subtracts. Example: value 100,
		// Add(50) returns 150.
		return Interlocked.Add(ref _value, amount);
	}

	/// <summary>
	/// The addition.
	/// </summary>
	/// <param name="left">
	/// The left operand.
	/// </param>
	/// <param name="right">
	/// The right operand.
	/// </param>
	/// <returns>
	/// The <see cref="LongCounter"/>.
	/// </returns>
	public static LongCounter Plus(LongCounter left, LongCounter right)
	{
		return new LongCounter(left.Value + right.Value);
	}

	/// <summary>
	/// The subtraction.
	/// </summary>
	/// <param name="left">
	/// The left operand.
	/// </param>
	/// <param name="right">
	/// The right operand.
	/// </param>
	/// <returns>
	/// The <see cref="LongCounter"/>.
	/// </returns>
	public static LongCounter Minus(LongCounter left, LongCounter right)
	{
		return new LongCounter(left.Value - right.Value);
	}

	public static bool IsEqual(LongCounter counter, long value)
	{
		return counter._value == value;
	}

	public static bool IsNotEqual(LongCounter counter, long value)
	{
		return counter._value != value;
	}

	public static bool IsAtMost(LongCounter counter, long value)
	{
		return counter._value <= value;
	}

	public static bool IsAtLeast(LongCounter counter, long value)
	{
		return counter._value >= value;
	}

	public static bool IsBelow(LongCounter counter, long value)
	{
		return counter._value < value;
	}

	public static bool IsAbove(LongCounter counter, long value)
	{
		return counter._value > value;
	}

	/// <summary>
	/// The to string.
	/// </summary>
	/// <returns>
	/// The <see cref="string"/>.
	/// </returns>
	public override string ToString()
	{
		return _value.ToString();
	}

	/// <summary>
	/// The to string.
	/// </summary>
	/// <param name="format">
	/// The format.
	/// </param>
	/// <returns>
	/// The <see cref="string"/>.
	/// </returns>
	public string ToString(string format)
	{
		return _value.ToString(format);
	}

	/// <summary>
	/// The to string.
	/// </summary>
	/// <param name="format">
	/// The format.
	/// </param>
	/// <param name="provider">
	/// The format provider.
	/// </param>
	/// <returns>
	/// The <see cref="string"/>.
	/// </returns>
	public string ToString(string format, IFormatProvider provider)
	{
		// This overload implements IFormattable, so string.Format("{0:N0}", counter) applies the
		// format. Counter does not implement the interface, so the same call on it uses ToString()
		// and drops the format.
		return _value.ToString(format, provider);
	}

	/// <summary>
	/// The equals.
	/// </summary>
	/// <param name="obj">
	/// The obj.
	/// </param>
	/// <returns>
	/// The <see cref="bool"/>.
	/// </returns>
	public override bool Equals(object obj)
	{
		return obj is LongCounter other ? _value == other._value : _value.Equals(obj);
	}

	/// <summary>
	/// The get hash code.
	/// </summary>
	/// <returns>
	/// The <see cref="int"/>.
	/// </returns>
	public override int GetHashCode()
	{
		return _value.GetHashCode();
	}
}
