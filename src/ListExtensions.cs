/*
 * Replaces the first element that is the same instance as oldItem; equal copies don't count. If
 * there is no such element, the list stays as it was.
 */
using System.Collections.Generic;

internal static class ListExtensions
{
	public static void ReplaceItem<T>(this IList<T> list, T oldItem, T newItem)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (!object.ReferenceEquals(list[i], oldItem))
				continue;
			list[i] = newItem;
			break;
		}
	}
}
