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
	/// Defines a DoorWindowContactWirelessComponent parser.
	/// </summary>
	public class DoorWindowContactWirelessComponentParser : AlarmComponentModelParserBase
	{
		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DoorWindowContactWirelessComponentParser"/> class.
		/// </summary>
		/// <param name="xmlInterpreterCreator">The XML interpreter creator.</param>
		/// <param name="templateFetcher">The template fetcher.</param>
		public DoorWindowContactWirelessComponentParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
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
			// This parser claims an element only when its TypeUrn exactly matches the
			// DoorWindowContact string.
			var xmlInterpreter = this.CreateXmlInterpreter(content);
			// The match is case-sensitive, and a TypeUrn that differs even slightly falls through
			// to no parser here.
			var result = xmlInterpreter.GetNodeValue("TypeUrn").Equals("de.selsatia.schema.components.Alarm.Wireless.DoorWindowContact");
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
			var model = new DoorWindowContactWirelessComponentModel(syndicationItem.Id);
			this.Parse(model, syndicationItem);

			return model;
		}

		#endregion Public Methods and Operators
	}
}
