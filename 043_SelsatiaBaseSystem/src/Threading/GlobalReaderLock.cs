/*
 * Read access to a pooled ReaderWriterLock, taken in the constructor with no timeout (-1) and
 * released through OnDispose when the base Dispose runs; the release must happen on the thread
 * that acquired it.
 */
using System;
using System.Threading;

namespace Selsatia.BaseSystem.Threading
{
	public class GlobalReaderLock : GlobalLockBase
	{
		private readonly ReaderWriterLock readerWriterLock;

		public GlobalReaderLock(string key, ReaderWriterLock readerWriterLock, IGlobalLockPool lockPool)
			: base(key, lockPool)
		{
			if (readerWriterLock == null)
			{
				throw new ArgumentNullException("readerWriterLock");
			}

			this.readerWriterLock = readerWriterLock;
			this.readerWriterLock.AcquireReaderLock(-1);
		}

		protected override void OnDispose()
		{
			this.readerWriterLock.ReleaseReaderLock();
		}
	}
}
