namespace Selsatia.Service.Configuration.Data
{
	using System;

	/// <summary>
	/// The data context exception class.
	/// </summary>
	public class DataContextException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DataContextException"/> class.
		/// </summary>
		/// <param name="url">
		/// The uri.
		/// </param>
		/// <param name="message">
		/// The message.
		/// </param>
		public DataContextException(string url, string message) : base(string.Format("{0} -> {1}", message, url))
		{
			// Only this constructor sets Uri; the others leave it null.
			this.Uri = url;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataContextException"/> class.
		/// </summary>
		/// <param name="message">
		/// The message.
		/// </param>
		public DataContextException(string message) : base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataContextException"/> class.
		/// </summary>
		/// <param name="message">
		/// The message.
		/// </param>
		/// <param name="innerException">
		/// The inner exception.
		/// </param>
		public DataContextException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Gets the uri.
		/// </summary>
		public string Uri { get; private set; }
	}
}
