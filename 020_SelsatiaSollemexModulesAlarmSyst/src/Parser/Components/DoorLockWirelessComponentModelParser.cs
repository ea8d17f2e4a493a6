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
	/// Defines a DoorLockWirelessComponent parser.
	/// </summary>
	public class DoorLockWirelessComponentModelParser : AlarmComponentModelParserBase
	{
		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DoorLockWirelessComponentModelParser"/> class.
		/// </summary>
		/// <param name="xmlInterpreterCreator">The XML interpreter creator.</param>
		/// <param name="templateFetcher">The template fetcher.</param>
		public DoorLockWirelessComponentModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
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
			// This parser claims an element only when its TypeUrn exactly matches the DoorLock
			// string.
			var xmlInterpreter = this.CreateXmlInterpreter(content);
			// The comparison is ordinal and case-sensitive, so no other form of the name is
			// recognised.
			var result = xmlInterpreter.GetNodeValue("TypeUrn").Equals("de.selsatia.schema.components.Alarm.Wireless.DoorLock");
			return result;
		}

		/// <summary>
		/// Creates the model out of the syndication item.
		/// </summary>
		/// <param name="syndicationItem">The syndication item.</param>
		/// <returns>The created service object.</returns>
		public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
		{
			// The model is built from the item's Id, and the base Parse then fills in the common
			// component fields.
			var model = new DoorLockWirelessComponentModel(syndicationItem.Id);
			this.Parse(model, syndicationItem);

			return model;
		}

		#endregion Public Methods and Operators
	}
}
