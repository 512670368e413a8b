using System.Collections.Generic;

/// <summary>
/// Walks a Dictionary through its struct enumerator, so a foreach allocates nothing. Adding or
/// removing entries during the walk throws, as with the dictionary's own enumerator.
/// </summary>
public static class GCFreeDictionaryIterator
{
	public static Enumerable<K, V> GCFreeIterator<K, V>(this Dictionary<K, V> dictionary)
	{
		return new Enumerable<K, V>(dictionary);
	}

	public struct Enumerable<K, V>
	{
		private readonly Dictionary<K, V> dictionary;

		public Enumerable(Dictionary<K, V> dictionary)
		{
			this.dictionary = dictionary;
		}

		public Iterator<K, V> GetEnumerator()
		{
			return new Iterator<K, V>(dictionary.GetEnumerator());
		}
	}

	public struct Iterator<K, V>
	{
		private Dictionary<K, V>.Enumerator enumerator;

		public Iterator(Dictionary<K, V>.Enumerator enumerator)
		{
			this.enumerator = enumerator;
		}

		public KeyValuePair<K, V> Current
		{
			get { return enumerator.Current; }
		}

		public bool MoveNext()
		{
			return enumerator.MoveNext();
		}
	}
}
