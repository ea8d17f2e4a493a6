#region Using Directives

using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

#endregion Using Directives

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Components
{
	/// <summary>
	/// Defines a KeyPadWirelessComponent parser.
	/// </summary>
	public class KeyPadWirelessComponentModelParser : AlarmComponentModelParserBase
	{
		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="KeyPadWirelessComponentModelParser"/> class.
		/// </summary>
		/// <param name="xmlInterpreterCreator">The XML interpreter creator.</param>
		/// <param name="templateFetcher">The template fetcher.</param>
		public KeyPadWirelessComponentModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
			: base(xmlInterpreterCreator, templateFetcher)
		{
		}

		#endregion Constructors and Destructors

		#region Public Methods and Operators

		/// <summary>
		/// Checks if the provided content can be parsed.
		/// </summary>
		/// <param name="content">The content.</param>
		/// <returns>
		/// 	<c>true</c> if this instance can parse the content, <c>false</c> if not.
		/// </returns>
		public override bool CanExecute(XElement content)
		{
			// This parser claims an element only when its TypeUrn exactly matches the Keypad
			// string, with a lowercase p.
			var xmlInterpreter = this.CreateXmlInterpreter(content);
			// The comparison is case-sensitive, so "KeyPad" would not match even though the class
			// names use that spelling.
			var result = xmlInterpreter.GetNodeValue("TypeUrn").Equals("de.selsatia.schema.components.Alarm.Wireless.Keypad");
			return result;
		}

		/// <summary>
		/// Creates the model out of the syndication item.
		/// </summary>
		/// <param name="syndicationItem">The syndication item.</param>
		/// <returns>The created service object.</returns>
		public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
		{
			// The model is built from the item's Id and then filled by the base component Parse.
			var model = new KeypadWirelessComponentModel(syndicationItem.Id);
			this.Parse(model, syndicationItem);

			return model;
		}

		#endregion Public Methods and Operators
	}
}
