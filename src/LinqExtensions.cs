using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Sequence helpers missing from System.Linq.
/// </summary>
public static class LinqExtensions
{
	/// <summary>The items in random order (e.g. Random().First() picks one at random).</summary>
	public static IEnumerable<T> Random<T>(this IEnumerable<T> source)
	{
		return source.OrderBy(x => UnityEngine.Random.value).ToList();
	}

	/// <summary>The mean of the positions (GlobalUtils.AveragePosition).</summary>
	public static UnityEngine.Vector3 CenterPosition(this IEnumerable<UnityEngine.Vector3> positions)
	{
		return GlobalUtils.AveragePosition(positions);
	}

	/// <summary>
	/// Inserts the item into a list kept in ascending key order, after any items with the same
	/// key.
	/// </summary>
	public static void AddSorted<T, TKey>(this List<T> list, T item, Func<T, TKey> key)
	{
		Comparer<TKey> comparer = Comparer<TKey>.Default;
		TKey itemKey = key(item);
		int index = list.Count;
		while (index > 0 && comparer.Compare(key(list[index - 1]), itemKey) > 0)
		{
			--index;
		}
		list.Insert(index, item);
	}
}
