/*
 * Common base for version 1 response parsers. CanParse hands the echoed /response/request element
 * to the request serializer. Derived Parse methods use the protected helpers to fill version,
 * error and request before adding their own fields.
 */
using System.Xml.Linq;
using System.Xml.XPath;

namespace Selsatia.Sollemex.Core.GdsApi.Responses.Parsers
{
	using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
	using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
	using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests.Serializers;
	using Selsatia.Sollemex.Core.Interfaces.GdsApi.Responses.Parsers;
	using System.Globalization;

    public abstract class GdsResponseParserBaseV1 : IGdsResponseParser
	{
		private const string FallBackVersion = "0.0";
		private const int FallBackCode = -1;

		#region RequestSerializer

		protected abstract IGdsRequestSerializer RequestSerializer { get; }

	    #endregion
		
		/// <summary>
		/// Element names that derived parsers use when building XPath paths.
		/// </summary>
		protected struct RootXmlTag
		{
			public const string Response = "response";
			public const string Request = "request";
			public const string Version = "version";
			public const string Error = "error";
			public const string Code = "code";
			public const string Text = "text";
			public const string Hint = "hint";
		}

		#region Parse

		public abstract IGdsResponse Parse(XDocument response);

		#endregion

		#region CanParse

		public virtual bool CanParse(XDocument response)
		{
			return RequestSerializer.CanParse(response.XPathSelectElement($"/{RootXmlTag.Response}/{RootXmlTag.Request}"));
		}
		#endregion

        #region ParseMetaInformation

        protected System.Version ParserVersion(XElement version)
		{
			// Reads the text child of the version element. Without it, the fallback "0.0" gives
			// Version 0.0; text that System.Version cannot parse, such as a single number, throws.
			return new System.Version(version?.Element(RootXmlTag.Text)?.Value ?? FallBackVersion);
		}

		protected IGdsResponseError ParseError(XElement error)
		{
			// The code is read as an invariant integer, which may have surrounding whitespace and
			// a sign. A missing or non-numeric code becomes -1, while text and hint are still
			// kept.
			if (int.TryParse(error.Element(RootXmlTag.Code)?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var code))
			{
				return new GdsResponseError(code, error.Element(RootXmlTag.Text)?.Value, error.Element(RootXmlTag.Hint)?.Value);
			}

			return new GdsResponseError(FallBackCode, error.Element(RootXmlTag.Text)?.Value, error.Element(RootXmlTag.Hint)?.Value);
				
		}

		protected IGdsRequest ParseRequest(XElement request)
		{
			return RequestSerializer.Parse(request);
		}
		#endregion
	}
}
