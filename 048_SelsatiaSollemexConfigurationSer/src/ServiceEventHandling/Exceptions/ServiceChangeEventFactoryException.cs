/*
 * Exception type for service change event factory failures. It offers the standard constructors
 * over ExceptionBase, including the serialization constructor.
 */
using System;
using System.Runtime.Serialization;

using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling.Exceptions
{
	public class ServiceChangeEventFactoryException : ExceptionBase
	{
		public ServiceChangeEventFactoryException()  
		{
		}

		public ServiceChangeEventFactoryException(string message) : base(message)
		{
		}

		public ServiceChangeEventFactoryException(string message, Exception exception) : base(message, exception)
		{
		}

		/// <summary>
		/// Used on deserialization; it only forwards the stored state to ExceptionBase.
		/// </summary>
		protected ServiceChangeEventFactoryException(SerializationInfo serializationInfo, StreamingContext context) : base(serializationInfo, context)
		{
		}   
	}
}
