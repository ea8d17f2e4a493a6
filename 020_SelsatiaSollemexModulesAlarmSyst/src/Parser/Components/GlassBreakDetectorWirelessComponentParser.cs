#region Using Directives

using System;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

#endregion Using Directives

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Components
{
	/// <summary>
	/// Defines a GlassBreakDetectorWirelessComponent parser.
	/// </summary>
	public class GlassBreakDetectorWirelessComponentParser : AlarmComponentModelParserBase
	{
		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="GlassBreakDetectorWirelessComponentParser"/> class.
		/// </summary>
		/// <param name="xmlInterpreterCreator">The XML interpreter creator.</param>
		/// <param name="templateFetcher">The template fetcher.</param>
		public GlassBreakDetectorWirelessComponentParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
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
			// Two TypeUrn values, one for in-wall and one for on-wall mounting, map to the same
			// model type.
			var xmlInterpreter = this.CreateXmlInterpreter(content);
			// Contains is an exact, case-sensitive comparison against both strings; a null TypeUrn
			// is not in the array, so the result is false.
			var result = new[] { "de.selsatia.schema.components.Alarm.Wireless.GlassBreakDetectorInWall", "de.selsatia.schema.components.Alarm.Wireless.GlassBreakDetectorOnWall" }.Contains(xmlInterpreter.GetNodeValue("TypeUrn"));
			return result;
		}

		/// <summary>
		/// Creates the model out of the syndication item.
		/// </summary>
		/// <param name="syndicationItem">The syndication item.</param>
		/// <returns>The created service object.</returns>
		public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
		{
			// Both mounting variants produce the same model class, and the variant is not kept by
			// this parser.
			var model = new GlassBreakDetectorWirelessComponentModel(syndicationItem.Id);
			this.Parse(model, syndicationItem);

			return model;
		}

		#endregion Public Methods and Operators
	}
}
