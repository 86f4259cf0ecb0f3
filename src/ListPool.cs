using System.Collections.Concurrent;
using System.Collections.Generic;

/// <summary>
/// A shared pool of empty lists.
/// </summary>
internal sealed class ListPool<T>
{
    private readonly ConcurrentBag<List<T>> _lists = new ConcurrentBag<List<T>>();

    public static ListPool<T> Shared { get; } = new ListPool<T>();

    /// <summary>An empty list from the pool, or a new one.</summary>
    public List<T> Rent() => _lists.TryTake(out var list) ? list : new List<T>();

    /// <summary>A rented list that goes back to the pool when the wrapper is disposed.</summary>
    public PooledList<T> RentWrapped() => new PooledList<T>(this, Rent());

    /// <summary>Clears the list and keeps it for the next renter.</summary>
    public void Return(List<T> list)
    {
        list.Clear();
        _lists.Add(list);
    }
}
