/*
 * Lookup helpers over Dictionary and ConcurrentDictionary that return a flag, null or a fallback
 * value instead of throwing on a missing key.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

public static class DictionaryExtensions
{
    public static bool TryGetNonEmpty<T1, T2>(this Dictionary<T1, T2> dictionary, T1 key, out T2? value) where T1 : notnull
    {
        // An empty dictionary returns before TryGetValue, so even a null key yields false here
        // instead of the ArgumentNullException a lookup would throw.
        if (dictionary.Count == 0)
        {
            value = default;
            return false;
        }

        return
            dictionary.TryGetValue(key, out value);
    }

    public static T2? GetValueOrNull<T1, T2>(this Dictionary<T1, T2> dictionary, T1 key) where T1 : notnull where T2 : class
    {
        if (dictionary.Count == 0)
            return null;

        dictionary.TryGetValue(key, out var value);
        return value;
    }

    /// <summary>
    /// Gets a value.
    /// </summary>
    /// <typeparam name="T1">The type of the key.</typeparam>
    /// <typeparam name="T2">The type of the value.</typeparam>
    /// <param name="dictionary">The <see cref="Dictionary{T1, T2}"/>.</param>
    /// <param name="key">The key for the value</param>
    /// <returns>The value.</returns>
    public static T2? GetValueAsNullable<T1, T2>(this Dictionary<T1, T2> dictionary, T1 key)
        where T1 : notnull
        where T2 : struct
    {
        if (dictionary.Count == 0)
            return null;

        dictionary.TryGetValue(key, out var value);
        return value;
    }

    /// <summary>
    /// There is no empty-count shortcut here: every call does one thread-safe TryGetValue, and a
    /// miss leaves value null.
    /// </summary>
    public static T2? GetConcurrentValueOrNull<T1, T2>(this ConcurrentDictionary<T1, T2> dictionary, T1 key) where T1 : notnull where T2 : class
    {
        _ = dictionary.TryGetValue(key, out var value);
        return value;
    }

    /// <summary>
    /// Returns defaultValue both for an empty dictionary and for a missing key; e.g. an empty map
    /// called with no fallback argument yields default(T2).
    /// </summary>
    public static T2? GetValueOrFallback<T1, T2>(this Dictionary<T1, T2> dictionary, T1 key, T2? defaultValue = default) where T1 : notnull
    {
        if (dictionary.Count == 0)
        {
            return defaultValue;
        }

        return
            dictionary.TryGetValue(key, out var value) ? value : defaultValue;
    }

    /// <summary>
    /// The count check comes first, so an empty dictionary answers false without hashing the key.
    /// </summary>
    public static bool ContainsKeySafe<T1, T2>(this Dictionary<T1, T2> dictionary, T1 key) where T1 : notnull
    {
        return
            dictionary.Count != 0 && dictionary.ContainsKey(key);
    }
}
