/*
 * Recognises and builds wireless smoke/heat detector components. CanExecute accepts content only
 * when its TypeUrn node exactly matches the smoke/heat detector component URN. Create builds a
 * SmokeHeatDetectorWirelessComponentModel from the syndication item's id and passes it to the
 * inherited Parse. Only CanExecute and Create are overridden here.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Components
{
    /// <summary>
    ///     Responsible for parsing a <see cref="SmokeHeatDetectorWirelessComponentModel" /> from an XML file.
    /// </summary>
    public class SmokeHeatDetectorWirelessComponentModelParser : AlarmComponentModelParserBase
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="SmokeHeatDetectorWirelessComponentModelParser"/> class.
        /// </summary>
        public SmokeHeatDetectorWirelessComponentModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
            ITemplateFetcher templateFetcher)
            : base(xmlInterpreterCreator, templateFetcher)
        {
        }
        /// <inheritdoc />
        public override bool CanExecute(XElement content)
        {
            // Equals is ordinal and case-sensitive, so the TypeUrn text must match character for
            // character.
            return CreateXmlInterpreter(content)
                .GetNodeValue(@"TypeUrn")
                .Equals(@"de.selsatia.schema.components.Alarm.Wireless.SmokeHeatDetector");
        }

        /// <inheritdoc />
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The id is the only value set at construction; the inherited Parse supplies the rest.
            var smokeHeatDetectorWirelessComponentModel =
                new SmokeHeatDetectorWirelessComponentModel(syndicationItem.Id);

            Parse(smokeHeatDetectorWirelessComponentModel, syndicationItem);

            return smokeHeatDetectorWirelessComponentModel;
        }
    }
}
