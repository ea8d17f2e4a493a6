/*
 * Data-layer exception that can carry an ExceptionReason code; the constructors that take a reason
 * put the reason's name in front of the message.
 */
using System;
using Selsatia.BaseSystem.Data;

namespace Selsatia.BaseSystem.Repository
{
	public class ObjectCacheException : DataException
	{
		public enum ExceptionReason
		{
			PrimaryKeyNotFound,
			EntryWithPrimaryKeyAlreadyExists,
			ContentValidationFailed,
			ResourceNotFound,
			AttemptToUpdateNonexisting,
			CacheKeyNotExist,
			ElementNotFound,
			UnsupportedMedia,
			WrongDataObjectType,
			XmlMismatch
		}

		public ObjectCacheException(string message) : base(message)
		{
		}

		public ObjectCacheException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// ResourceNotFound gives the message "ExceptionReason=ResourceNotFound".
		/// </summary>
		public ObjectCacheException(ExceptionReason reason) : base(string.Format("ExceptionReason={0}", Enum.GetName(typeof(ExceptionReason), reason)))
		{
			this.Reason = reason;
		}

		public ObjectCacheException(string message, Exception innerException, ExceptionReason reason) : 
			base(string.Format("ExceptionReason={0}: {1}", Enum.GetName(typeof(ExceptionReason), reason), message), innerException)
		{ this.Reason = reason; }

		/// <summary>
		/// Constructors without a reason leave this at the enum default, PrimaryKeyNotFound, so an
		/// unset reason looks the same as that one.
		/// </summary>
		public ExceptionReason Reason { get; private set; }
	}
}
