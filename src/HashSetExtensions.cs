/*
 * Adds each item of a sequence to the set. Items already present are skipped without error.
 */
using System.Collections.Generic;



internal static class HashSetExtensions
{
	public static void AddRange<T>(this HashSet<T> set, IEnumerable<T> items)
	{
		foreach (T item in items)
		{
			set.Add(item);
		}
	}
}
