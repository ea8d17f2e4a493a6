/*
 * Enumerable sequence that accepts new items one at a time.
 */
using System.Collections.Generic;

namespace Selsatia.BaseSystem.Collection.Collector
{
	public interface ICollector<T> : IEnumerable<T>
	{
		void AddItem(T item);
	}
}
