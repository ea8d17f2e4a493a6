/*
 * Exception that carries the downloadable package a download failed for, along with the usual
 * message and inner exception. The serialization constructor restores only the base exception
 * data, so Package is null after deserialization.
 */
using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
	[Serializable]
	internal class DownloadPackageException : Exception
	{
		public IDownloadablePackage Package { get; }

		public DownloadPackageException(IDownloadablePackage package)
		{
			Package = package;
		}

		public DownloadPackageException(string message, IDownloadablePackage package)
			: base(message)
		{
			Package = package;
		}

		public DownloadPackageException(string message, Exception innerException, IDownloadablePackage package)
			: base(message, innerException)
		{
			Package = package;
		}

		protected DownloadPackageException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
