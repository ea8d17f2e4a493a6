#region using

using System;

#endregion

namespace Selsatia.BaseSystem.Rest
{
	/// <summary>
	/// Exception to be thrown during the parse of an url.
	/// </summary>
	public class RestUriParserException : Exception
	{
		/// <summary>
		/// Initiate a new <see cref="RestUriParserException"/>.
		/// </summary>
		/// <param name="message">Exception message.</param>
		public RestUriParserException(string message)
			: base(message)
		{
		}
	}
}
