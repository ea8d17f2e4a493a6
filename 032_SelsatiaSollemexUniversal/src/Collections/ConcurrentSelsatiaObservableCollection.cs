/*
 * Keeps values in a concurrent dictionary keyed by a caller-supplied key function, and raises
 * collection-changed events after each add, remove or clear. Every mutating call goes through the
 * dictionary first, then reports the result to subscribers. Keys come from getKey on each value,
 * so values with the same key stand for one entry.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Universal.Collections
{
	public class
	ConcurrentSelsatiaObservableCollection<TKey, TValue> : IObservableCollection<TValue>
	{
		public ConcurrentSelsatiaObservableCollection(Func<TValue, TKey> getKey,params TValue[] values)
		{
			this.getKey = getKey;
			if (values != null)
				values.ForEach(value => internalList.AddOrUpdate( this.getKey(value), value, (updateKey, updateValue) => updateValue) );
		}
       
		public event NotifyCollectionChangedEventHandler CollectionChanged;

		public int Count => internalList.Count;

		public TValue this[TKey key] => internalList[key];

		public void Add(params TValue[] values)
		{
			if (values == null)
				return;
           
			// Null values are still stored under their key but are left out of the report.
			var changedElements = new List<TValue>();              
			foreach (var value in values)
			{
				// An existing key keeps its old value, and that value is not reported again.
				if (internalList.TryAdd(getKey(value), value) && value != null)
					changedElements.Add(value);
			}
			// The event is raised on every non-null call, even when no value was new and the list
			// is empty.
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, changedElements));
		}

		public void  AddRange(IEnumerable<TValue> values)
		{
			Add(values.ToArray());
		}

		public TValue GetValue(TKey key)
		{
			// A missing key leaves newValue at default(TValue); the indexer, by contrast, throws
			// for a missing key.
			internalList.TryGetValue(key, out TValue newValue);
			return newValue;
		}

		public void Remove(params TValue[] values)
		{
			if (values == null)
				return;
			var removedElements = new List<TValue>();
			foreach (var value in values)
				if (internalList.TryRemove(getKey(value), out TValue removedValue))
					removedElements.Add(removedValue);            
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedElements));
		}

		public void RemoveRange(IEnumerable<TValue> values)
		{
			Remove(values.ToArray());
		}

		public void Clear()
		{
			internalList.Clear();
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		public bool ContainsKey(TKey key)
		{
			return internalList.ContainsKey(key);
		}

		public IEnumerator<TValue> GetEnumerator()
		{
			// The dictionary's values are not kept in insertion order.
			return internalList.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			CollectionChanged?.Invoke(this, e);
		}
        
		private readonly Func<TValue, TKey> getKey;
		private readonly ConcurrentDictionary<TKey,TValue> internalList = new ConcurrentDictionary<TKey, TValue>();
	}
}
