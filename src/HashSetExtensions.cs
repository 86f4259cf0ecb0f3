using System.Collections.Generic;



internal static class HashSetExtensions
{
	/// <summary>
	/// Items already in the set, or repeated in the input, are ignored without error.
	/// </summary>
	public static void AddRange<T>(this HashSet<T> arg0, IEnumerable<T> arg1)
	{
		foreach (T item in arg1)
		{
			arg0.Add(item);
		}
	}
}
