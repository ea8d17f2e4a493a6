using System;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Exceptions
{
	/// <summary>
	///     Exception thrown if a request was canceled
	/// </summary>
	public class RequestCanceledException : ExceptionBase
	{
		/// <summary>
		/// No parameterless constructor, so a message must always be given.
		/// </summary>
		public RequestCanceledException(string message)
			: base(message)
		{
		}

		public RequestCanceledException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
