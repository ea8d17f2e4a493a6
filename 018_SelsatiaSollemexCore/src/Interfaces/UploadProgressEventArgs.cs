/*
 * Event data for a transfer's progress: bytes sent and total bytes, fixed at construction and not
 * checked against each other.
 */
using System;

using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Interfaces
{
	public class UploadProgressEventArgs : EventArgs, IUploadProgressEventArgs
	{
		public UploadProgressEventArgs(long transferredBytes, long totalBytes)
		{
			BytesSent = transferredBytes;
			TotalBytes = totalBytes;
		}

		public long BytesSent { get; private set; }

		public long TotalBytes { get; private set; }
	}
}
