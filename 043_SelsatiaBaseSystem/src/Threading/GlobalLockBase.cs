using System;

namespace Selsatia.BaseSystem.Threading
{
	/// <summary>
	/// Base for a pooled lock that counts live instances per key, so the pool entry is removed only
	/// when the last holder disposes.
	/// </summary>
	public abstract class GlobalLockBase : IDisposable
	{
		// Shared with GlobalLockPool, whose lookup counts the instance in the same critical section.
		internal static readonly object mutex = new object();
		private static readonly System.Collections.Generic.IDictionary<string, int> lockInstanceCount = new System.Collections.Generic.Dictionary<string, int>();

		private bool disposed = false;

		/// <summary>
		/// Calling Dispose twice throws rather than being ignored, because a second call would
		/// release the lock and decrement the count again.
		/// </summary>
		public void Dispose()
		{
			if (this.disposed)
			{
				throw new ObjectDisposedException("Dispose was called before");
			}

			lock (mutex)
			{
				// The release happens under the shared mutex, before the count drops, so the pool
				// entry cannot vanish while this instance still holds it.
				this.OnDispose();

				var instanceCount = lockInstanceCount[this.Key];
				instanceCount--;

				lockInstanceCount[this.Key] = instanceCount;

				if (instanceCount == 0)
				{
					this.LockPool.RemoveLock(this.Key);
				}

				this.disposed = true;
			}
		}

		protected GlobalLockBase(string key, IGlobalLockPool lockPool)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}

			if (lockPool == null)
			{
				throw new ArgumentNullException("lockPool");
			}
			this.LockPool = lockPool;
			this.Key = key;
		}

		/// <summary>
		/// Called by the pool together with its lookup, so the last holder's Dispose cannot remove
		/// the entry between the lookup and the count.
		/// </summary>
		internal static void AddInstance(string key)
		{
			// adds the number of simultaneous instances accessing the same lock to a dictionary
			lock (mutex)
			{
				if (!lockInstanceCount.ContainsKey(key))
				{
					lockInstanceCount.Add(key, 1);
				}
				else
				{
					lockInstanceCount[key] = lockInstanceCount[key]+1;
				}
			}
		}

		protected string Key { get; private set; }

		protected IGlobalLockPool LockPool { get; private set; }

		protected abstract void OnDispose();
	}
}
