/*
 * Shared base for parsers of configuration responses that differ in the object type they accept.
 * CanParse first lets the request serializer check the echoed request, and only then compares
 * /response/object/type with the subclass's TypeIdentifier list. Each protected reader takes the
 * element from GetObjectElement and reads one child of it.
 */
namespace Selsatia.Sollemex.Core.GdsApi.Responses.Parsers
{
	using Contracts.GdsApi.Responses;
	using GdsApi.Requests.Serializers;
	using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests.Serializers;
	using System;
	using System.Linq;
	using System.Xml.Linq;
	using System.Xml.XPath;

	public abstract class GdsResponseForGetConfigurationParserV1 : GdsResponseParserBaseV1
	{
		#region TypeIdentifier

		/// <summary>
		/// Type names this parser accepts, compared ignoring case under the invariant culture.
		/// </summary>
		protected abstract string[] TypeIdentifier { get; }

		#endregion

		#region RequestSerializer

		protected override IGdsRequestSerializer RequestSerializer { get; }

		#endregion

		protected GdsResponseForGetConfigurationParserV1(GdsRequestToGetConfigurationSerializerV1 serializer)
		{
			RequestSerializer = serializer;
		}

		public override bool CanParse(XDocument response)
		{
			return base.CanParse(response) && AdditionalCanParse(response);
		}

		protected string ParseName(XElement @object)
		{
			return @object.XPathSelectElement(XmlTag.Name).Value;
		}

		protected int ParseId(XElement @object)
		{
			// XmlConvert reads the id as an invariant integer and throws on non-numeric text.
			return System.Xml.XmlConvert.ToInt32(@object.XPathSelectElement(XmlTag.Id).Value);
		}

		protected string ParseUrn(XElement @object)
		{
			return @object.XPathSelectElement(XmlTag.Urn).Value;
		}

		protected string ParseType(XElement @object)
		{
			return @object.XPathSelectElement(XmlTag.Type).Value;
		}

		protected bool ParseEnabled(XElement @object)
		{
			// XmlConvert.ToBoolean accepts only true, false, 1 or 0, so "yes" throws.
			return System.Xml.XmlConvert.ToBoolean(@object.XPathSelectElement(XmlTag.Enabled).Value);
		}

		protected bool ParseVisible(XElement @object)
		{
			return System.Xml.XmlConvert.ToBoolean(@object.XPathSelectElement(XmlTag.Visible).Value);
		}

		protected XElement GetObjectElement(XDocument response)
		{
			// Relative to the document node, this selects the object child of the root response
			// element.
			return response.XPathSelectElement($"./{RootXmlTag.Response}/{XmlTag.Object}");
		}

		private bool AdditionalCanParse(XDocument response)
		{
			var identifier = response.XPathSelectElement($"./{RootXmlTag.Response}/{XmlTag.Object}/{XmlTag.Type}").Value;
			return TypeIdentifier.Any(typeIdentifier => typeIdentifier.Equals(identifier, StringComparison.InvariantCultureIgnoreCase));
		}

		#region XmlTag

			private struct XmlTag
			{
				public const string Name = "name";
				public const string Id = "id";
				public const string Urn = "urn";
				public const string Type = "type";
				public const string Enabled = "enabled";
				public const string Visible = "visible";
				public const string Object = "object";
			}

		#endregion
	}
}
