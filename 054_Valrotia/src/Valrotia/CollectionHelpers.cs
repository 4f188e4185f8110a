/*
 * Turns any sequence into an IReadOnlyCollection<T> so callers get a Count without enumerating
 * twice. ReifyCollection tries the cheapest form first. It returns the object itself if it already
 * is read-only, then wraps generic and non-generic collections, and copies into a List only as a
 * last resort.
 */
using System;
using System.Collections.Generic;

namespace Valrotia
{
	internal static class CollectionHelpers
	{
		/// <summary>
		/// Adapts a non-generic ICollection. It is a live view, so Count and enumeration follow
		/// later changes to the wrapped collection.
		/// </summary>
		private sealed class NongenericCollectionWrapper<T> : IReadOnlyCollection<T>
		{
			private readonly System.Collections.ICollection _collection;

			public NongenericCollectionWrapper(
				System.Collections.ICollection collection)
			{
				if (collection == null) throw new ArgumentNullException("collection");
				_collection = collection;
			}

			public int Count { get { return _collection.Count; } }

			public IEnumerator<T> GetEnumerator()
			{
				// The foreach casts each element to T, so an element of another type throws
				// InvalidCastException only while enumerating.
				foreach (T item in _collection)
					yield return item;
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return _collection.GetEnumerator();
			}
		}

		/// <summary>
		/// A live view over ICollection&lt;T&gt; that exposes only reading members. Callers can't
		/// reach Add or Remove through it.
		/// </summary>
		private sealed class CollectionWrapper<T> : IReadOnlyCollection<T>
		{
			private readonly ICollection<T> _collection;

			public CollectionWrapper(ICollection<T> collection)
			{
				if (collection == null) throw new ArgumentNullException("collection");
				_collection = collection;
			}

			public int Count { get { return _collection.Count; } }

			public IEnumerator<T> GetEnumerator()
			{
				return _collection.GetEnumerator();
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return _collection.GetEnumerator();
			}
		}

		public static IReadOnlyCollection<T> ReifyCollection<T>(IEnumerable<T> source)
		{
			if (source == null) throw new ArgumentNullException("source");

			var asReadOnlyCollection = source as IReadOnlyCollection<T>;
			if (asReadOnlyCollection != null)
				return asReadOnlyCollection;

			var asCollection = source as ICollection<T>;
			if (asCollection != null)
				return new CollectionWrapper<T>(asCollection);

			var asNonGenericCollection = source as System.Collections.ICollection;
			if (asNonGenericCollection != null)
				return new NongenericCollectionWrapper<T>(asNonGenericCollection);

			// Only a plain sequence is enumerated and copied here. Every branch above keeps a
			// reference to the source instead.
			return new List<T>(source);
		}

	}
}
