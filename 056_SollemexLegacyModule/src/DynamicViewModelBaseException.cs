/*
 * Exception type derived from ExceptionBase that adds nothing of its own. Each of its four
 * constructors forwards to the matching base constructor, including the protected serialization
 * one.
 */
using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Sollemex.LegacyModule
{
	public class DynamicViewModelBaseException : ExceptionBase
	{
		public DynamicViewModelBaseException()
		{
		}

		public DynamicViewModelBaseException(string message) : base(message)
		{
		}

		public DynamicViewModelBaseException(string message, Exception exception) : base(message, exception)
		{
		}

		protected DynamicViewModelBaseException(SerializationInfo serializationInfo, StreamingContext context) : base(serializationInfo, context)
		{
		}
	}
}
