namespace Selsatia.Sollemex.Universal.Json
{
	using System;
	using System.Web.Script.Serialization;

	/// <summary>
	/// Wrapper for the JavaScript-Serializer
	/// </summary>
	/// <typeparam name="TType">Type to be serialized into Json</typeparam>
	public class JsonParser<TType>
	{
		/// <summary>
		/// The JSON-Serializer from the Web namespace
		/// </summary>
		private readonly JavaScriptSerializer parser = new JavaScriptSerializer();

		/// <summary>
		/// Parse a Json-string into an object
		/// </summary>
		/// <param name="jsonDocument">Json-string to be deserialized</param>
		/// <returns>Object of TType type</returns>
		public TType Parse(String jsonDocument)
		{
			// Throws if jsonDocument is not valid JSON for TType.
			return parser.Deserialize<TType>(jsonDocument);
		}

		/// <summary>
		/// Compile an object to Json-formatted string
		/// </summary>
		/// <param name="obj">Object to serialize as Json</param>
		/// <returns>Json-string</returns>
		public string Serialize(TType obj)
		{
			// Uses the default settings of JavaScriptSerializer, including its limit on output
			// length.
			return parser.Serialize(obj);
		}
	}
}
