/*
 * Exception type used by the XML patching erasers. It provides the usual constructors, including
 * the protected one that rebuilds an instance from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
	public class PatchXmlNodeException : Exception
	{
		public PatchXmlNodeException()
		{
		}

		public PatchXmlNodeException(string message)
			: base(message)
		{
		}

		public PatchXmlNodeException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected PatchXmlNodeException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
