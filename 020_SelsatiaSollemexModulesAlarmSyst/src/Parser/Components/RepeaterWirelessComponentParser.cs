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
	/// Defines a RepeaterWirelessComponent parser.
	/// </summary>
	public class RepeaterWirelessComponentParser : AlarmComponentModelParserBase
	{
		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RepeaterWirelessComponentParser"/> class.
		/// </summary>
		/// <param name="xmlInterpreterCreator">The XML interpreter creator.</param>
		/// <param name="templateFetcher">The template fetcher.</param>
		public RepeaterWirelessComponentParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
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
			// CanExecute decides which parser handles the element, so the TypeUrn string must be
			// unique among these component parsers.
			var xmlInterpreter = this.CreateXmlInterpreter(content);
			// The match is exact and case-sensitive through String.Equals, so any other spelling
			// is not claimed.
			var result = xmlInterpreter.GetNodeValue("TypeUrn").Equals("de.selsatia.schema.components.Alarm.Wireless.Repeater");
			return result;
		}

		/// <summary>
		/// Creates the model out of the syndication item.
		/// </summary>
		/// <param name="syndicationItem">The syndication item.</param>
		/// <returns>The created service object.</returns>
		public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
		{
			// The item's Id becomes the model's Id, and Parse fills the fields common to alarm
			// components.
			var model = new RepeaterWirelessComponentModel(syndicationItem.Id);
			this.Parse(model, syndicationItem);

			return model;
		}

		#endregion Public Methods and Operators
	}
}
