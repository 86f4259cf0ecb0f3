using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal static class EnumerableExtensions
{
    /// <summary>
    /// Lists are checked by Count without enumerating. Other sequences are started once by Any,
    /// which a one-shot sequence cannot repeat.
    /// </summary>
    public static bool IsNullOrEmpty<T>([ValueFlag(false)] this IEnumerable<T>? source)
    {
        if (source is IList<T> list)
            return list.Count == 0;

        return source == null || !source.Any();
    }

    public static bool IsEmptyCollection<T>(this ICollection<T>? collection) => collection is not { Count: > 0 };

    /// <summary>
    /// Stops reading after count items. A count of zero or less returns true for any non-empty
    /// sequence and false for an empty one.
    /// </summary>
    public static bool HasAtLeast<T>(this IEnumerable<T>? source, int count)
    {
        if (source is null)
            return false;

        foreach (var unused in source)
        {
            if (--count <= 0)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Appends a value to the end of the sequence.
    /// </summary>
    /// <param name="source">A sequence of values.</param>
    /// <param name="element">The value to append.</param>
    /// <typeparam name="T">The type of the elements of the sequence.</typeparam>
    /// <returns>
    /// A new sequence that ends with <paramref name="element"/>.
    /// </returns>
    public static IEnumerable<T> AppendItem<T>(this IEnumerable<T> source, T element) => source.Concat([element]);

    /// <summary>
    /// Enumerates all elements to execute an action on each element.
    /// </summary>
    /// <param name="source">
    /// A sequence of values.
    /// </param>
    /// <param name="action">
    /// An action function to perform on all elements.
    /// </param>
    /// <typeparam name="T">
    /// The type of the elements of the sequence.
    /// </typeparam>
    public static void ForEachItem<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (T element in source)
            action(element);
    }

    public static IEnumerable<TSource> OfTypeSafe<TSource>(this IEnumerable<TSource>? source)
    {
        if (source == null)
            return [];
        return source.OfType<TSource>();
    }

    public static IEnumerable<TSource> OfTypeUntyped<TSource>(this IEnumerable? source)
    {
        if (source == null)
            return [];
        return source.OfType<TSource>();
    }

    /// <summary>
    /// A capacity of zero or less is replaced by the list's Count when source is a list. A negative
    /// capacity with any other source makes the List constructor throw.
    /// </summary>
    public static List<TSource> ToListWithCapacity<TSource>(this IEnumerable<TSource> source, int capacity)
    {
        if (capacity <= 0)
        {
            if (source is IList<TSource> list)
                capacity = list.Count;
        }

        var result = new List<TSource>(capacity);
        result.AddRange(source);
        return result;
    }

    /// <summary>
    /// "Rents" a list from the pool and copies all elements of source to the list.
    /// </summary>
    public static List<TSource> ToPooledList<TSource>(this IEnumerable<TSource> source)
    {
        List<TSource> result = ListPool<TSource>.Shared.Rent();
        result.AddRange(source);
        return result;
    }

    public static PooledList<TSource> ToPooledWrapper<TSource>(this IEnumerable<TSource> source)
    {
        PooledList<TSource> rental = ListPool<TSource>.Shared.RentWrapped();
        // When the wrapper holds no list, the source is never enumerated.
        rental.List?.AddRange(source);
        return rental;
    }

    /// <summary>
    /// A list is returned as the same instance, so changes to the result also change the source.
    /// </summary>
    public static IList<TSource> AsIList<TSource>(this IEnumerable<TSource> source)
    {
        if (source is IList<TSource> list)
            return list;

        var result = new List<TSource>();
        result.AddRange(source);
        return result;
    }

    /// <summary>
    /// A source that is already a Candidate is returned as is, and writer is then ignored.
    /// </summary>
    public static Candidate ToFileCollection(this IEnumerable<IFileEntry> source, Candidate? writer = null) =>
        source as Candidate ?? new Candidate(source, writer);

    public static IEnumerable<TSource> FlattenLists<TSource>(this IEnumerable<IList<TSource>> source) => source.SelectMany(static x => x);
    public static IEnumerable<TSource> FlattenEnumerables<TSource>(this IEnumerable<IEnumerable<TSource>> source) => source.SelectMany(static x => x);

    public static string JoinStrings(this IEnumerable<string> source, string separator = ",") => string.Join(separator, source);

    public static string JoinArray(this string[] source, string separator = ",") => string.Join(separator, source);

    public static string FirstOrDefaultOr(this IEnumerable<string?> source, string defaultValue) =>
        source.FirstOrDefault() ?? defaultValue;

    public static System.Linq.IOrderedEnumerable<TSource> OrderByIdentity<TSource>(this IEnumerable<TSource> source) =>
        source.OrderBy(static x => x);

    public static string FirstOrEmptyString(this IEnumerable<string?> source) => source.FirstOrDefault() ?? string.Empty;

    /// <summary>
    /// Falls back when the sequence is empty and also when its first item is null.
    /// </summary>
    public static TSource FirstOrFallback<TSource>(this IEnumerable<TSource> source, TSource defaultValue)
    {
        TSource? value = source.FirstOrDefault();
        return value == null ? defaultValue : value;
    }
}
