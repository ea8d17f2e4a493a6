/*
 * Wraps a ConcurrentQueue as a first-in, first-out collection that raises a change event for each
 * successful add or take and logs a warning on failure.
 */
using System.Collections.Concurrent;
using System.Collections.Specialized;

using log4net;

using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Universal.Collections
{
	public class SelsatiaConcurrentObservableQueue<T>
		: IConcurrentObservableQueue<T>
	{
		public event NotifyCollectionChangedEventHandler CollectionChanged;

		#region IProducerConsumerCollection<T> Members

		public bool TryAdd(T item)
		{
			if (items.TryAdd(item))
			{
				// Subscribers run synchronously on the calling thread, after the item is already
				// in the queue.
				if (CollectionChanged != null)
					CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
				return true;
			}
			Log.Warn($"Unable to add {item} to queue.");
			return false;
		}

		/// <summary>
		/// Fails when the queue is empty.
		/// </summary>
		public bool TryTake(out T item)
		{
			if (items.TryTake(out item))
			{
				if (CollectionChanged != null)
					CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
				return true;
			}

			// On failure item holds default(T), so the warning shows that default value.
			Log.Warn($"Unable to take {item} from queue.");
			return false;
		}

		private readonly IProducerConsumerCollection<T> items =
			new ConcurrentQueue<T>();

		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SelsatiaConcurrentObservableQueue<T>));
		#endregion
	}
}
