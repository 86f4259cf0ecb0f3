using System;
using System.Collections.Generic;

/// <summary>
/// A list rented from a <see cref="ListPool{T}"/>; disposing it returns the list.
/// </summary>
internal struct PooledList<T> : IDisposable
{
    private readonly ListPool<T> _pool;

    public PooledList(ListPool<T> pool, List<T> list)
    {
        _pool = pool;
        List = list;
    }

    /// <summary>The rented list (null in a default wrapper or after disposal).</summary>
    public List<T> List { get; private set; }

    public void Dispose()
    {
        if (List != null)
            _pool.Return(List);
        List = null;
    }
}
