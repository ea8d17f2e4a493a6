using System.Collections.Generic;
using System.Threading;

namespace Selsatia.BaseSystem.Threading
{
	/// <summary>
	/// Maps a key to one ReaderWriterLock, so every holder of the same key shares a single lock
	/// object.
	/// </summary>
	public class GlobalLockPool : Dictionary<string, ReaderWriterLock>, IGlobalLockPool
	{
		private readonly object mutex = GlobalLockBase.mutex;

		public GlobalReaderLock LockReader(string key)
		{
			return new GlobalReaderLock(key, this.AddOrGetReaderWriterLock(key), this);
		}

		public GlobalWriterLock LockWriter(string key)
		{
			return new GlobalWriterLock(key, this.AddOrGetReaderWriterLock(key), this);
		}

		public void RemoveLock(string key)
		{
			lock (mutex)
			{
				this.Remove(key);
			}
		}

		/// <summary>
		/// Lookup, insert and the instance count share one critical section, so two callers racing on
		/// a new key receive the same lock and a holder disposing meanwhile does not remove it.
		/// </summary>
		private ReaderWriterLock AddOrGetReaderWriterLock(string key)
		{
			lock (mutex)
			{
				GlobalLockBase.AddInstance(key);
				if (!this.ContainsKey(key))
				{
					var readerWriterLock = new ReaderWriterLock();
					this.Add(key, readerWriterLock);
					return readerWriterLock;
				}
				else
				{
					return this[key];
				}
			}
		}
	}
}
