/*
 * Exclusive access to a pooled ReaderWriterLock, taken in the constructor with no timeout (-1)
 * once all readers and writers are gone, and released through OnDispose when the base Dispose
 * runs, on the same thread.
 */
using System;
using System.Threading;

namespace Selsatia.BaseSystem.Threading
{
	public class GlobalWriterLock : GlobalLockBase
	{
		private readonly ReaderWriterLock readerWriterLock;

		public GlobalWriterLock(string key, ReaderWriterLock readerWriterLock, IGlobalLockPool lockPool)
			: base(key, lockPool)
		{
			if (readerWriterLock == null)
			{
				throw new ArgumentNullException("readerWriterLock");
			}

			this.readerWriterLock = readerWriterLock;
			this.readerWriterLock.AcquireWriterLock(-1);
		}

		protected override void OnDispose()
		{
			this.readerWriterLock.ReleaseWriterLock();
		}
	}
}
