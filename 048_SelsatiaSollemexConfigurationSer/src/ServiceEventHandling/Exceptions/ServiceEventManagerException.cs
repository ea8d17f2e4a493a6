/*
 * Exception type for service event manager failures. It offers the standard constructors over
 * ExceptionBase, including the serialization constructor.
 */
using System;
using System.Runtime.Serialization;

using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling.Exceptions
{
	public class ServiceEventManagerException : ExceptionBase
	{
		public ServiceEventManagerException()
		{
		}

		public ServiceEventManagerException(string message) : base(message)
		{
		}

		public ServiceEventManagerException(string message, Exception exception) : base(message, exception)
		{
		}

		/// <summary>
		/// Used on deserialization; it only forwards the stored state to ExceptionBase.
		/// </summary>
		protected ServiceEventManagerException(SerializationInfo serializationInfo, StreamingContext context) : base(serializationInfo, context)
		{
		}
	}
}
