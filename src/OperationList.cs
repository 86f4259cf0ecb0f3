using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A list that several threads may change at once. Enumeration walks a snapshot, so a reader never
/// sees the list change under it.
/// </summary>
internal sealed class OperationList<T> : IList<T>
{
    /// <summary>
    /// Every member locks this list. A sequence of calls, such as Contains then Add, is still not
    /// atomic as a whole.
    /// </summary>
    private readonly List<T> _items = new List<T>();

    public int Count
    {
        get { lock (_items) return _items.Count; }
    }

    public bool IsReadOnly => false;

    public T this[int index]
    {
        get { lock (_items) return _items[index]; }
        set { lock (_items) _items[index] = value; }
    }

    public void Add(T item)
    {
        lock (_items) _items.Add(item);
    }

    public void Insert(int index, T item)
    {
        lock (_items) _items.Insert(index, item);
    }

    public bool Remove(T item)
    {
        lock (_items) return _items.Remove(item);
    }

    public void RemoveAt(int index)
    {
        lock (_items) _items.RemoveAt(index);
    }

    public void Clear()
    {
        lock (_items) _items.Clear();
    }

    public bool Contains(T item)
    {
        lock (_items) return _items.Contains(item);
    }

    public int IndexOf(T item)
    {
        lock (_items) return _items.IndexOf(item);
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
        lock (_items) _items.CopyTo(array, arrayIndex);
    }

    public IEnumerator<T> GetEnumerator()
    {
        T[] snapshot;
        // The copy is taken under the lock, and enumeration then runs lock-free. Writers are never
        // blocked by a reader, and changes made after the copy are not seen.
        lock (_items) snapshot = _items.ToArray();
        return ((IEnumerable<T>)snapshot).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
