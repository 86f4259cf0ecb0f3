/*
 * Wraps an equality delegate and an optional hash delegate as an IEqualityComparer<T>, passing
 * each call straight through to them.
 */
using System;
using System.Collections.Generic;


internal class DelegateEqualityComparer<T> : IEqualityComparer<T>
{
	private readonly Func<T, T, bool> _comparer;

	private readonly Func<T, int> _getHashCode;

	/// <summary>
	/// Every item hashes to 0, so hashed collections put all items together and call the equality
	/// delegate for each lookup.
	/// </summary>
	public DelegateEqualityComparer(Func<T, T, bool> comparer)
		: this(comparer, (T t) => 0)
	{
	}

	public DelegateEqualityComparer(Func<T, T, bool> comparer, Func<T, int> getHashCode)
	{
		_comparer = comparer;
		_getHashCode = getHashCode;
	}

	public bool Equals(T x, T y)
	{
		return _comparer.Invoke(x, y);
	}

	public int GetHashCode(T obj)
	{
		return _getHashCode.Invoke(obj);
	}
}
