/*
 * Reads and writes outdoor wireless siren channels, adding one boolean, AttachedToPowerSupply, to
 * the inherited channel handling. Serialize writes it with SetCustomTypeNode into the XML from
 * base.Serialize. InternalParse reads it with GetCustomTypeValue<bool> after base.InternalParse,
 * using the same node name. GetXmlTemplate supplies the siren's own template from the module
 * resources.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Channels
{
    /// <summary>
    /// Responsible for parsing an <see cref="SirenOutdoorWirelessChannelModel"/> from an XML file.
    /// </summary>
    public class SirenOutdoorWirelessChannelModelParser : TypedChannelModelParser
    {
        /// <summary>
        /// Computed once from ISirenOutdoorWirelessChannelModel and handed to the parameter parser
        /// factory by the constructor.
        /// </summary>
        private static readonly string GenericParameterSetName =
            GenericParameterSetNames.GetParameterSetName(typeof(ISirenOutdoorWirelessChannelModel));

        public SirenOutdoorWirelessChannelModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
            ITemplateFetcher xmlGenerator,
            Func<IIdObject, IChannelInformation, IChannelModel> createChannelModel,
            Func<string, IParameterModelsParser> parameterModelsParserCreator,
            Func<IParameterSetsModel> parameterSetsCreator, IParameterDependenciesFactory parameterDependenciesFactory)
            : base(xmlInterpreterCreator, xmlGenerator, createChannelModel,
            parameterModelsParserCreator.Invoke(GenericParameterSetName), parameterSetsCreator, parameterDependenciesFactory)
        {
        }

        /// <summary>
        /// This URN is also on the exclusion list of the generic alarm-component channel parser,
        /// which therefore never claims these channels.
        /// </summary>
        protected override string TypeUrn => "de.selsatia.schema.channels.Alarm.Wireless.SirenOutdoor";

        /// <inheritdoc />
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The model starts with empty channel information and the item's id before the
            // inherited Parse runs.
            var sirenOutdoorChannelModel =
                new SirenOutdoorWirelessChannelModel(
                    syndicationItem.Id, new ChannelInformation(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, false), ParameterSetsCreator);

            Parse(sirenOutdoorChannelModel, syndicationItem);

            return sirenOutdoorChannelModel;
        }

        /// <inheritdoc />
        public override XNode Serialize(IServiceObject model)
        {
            // Any other model type is rejected with ArgumentNullException.
            if (!(model is ISirenOutdoorWirelessChannelModel sirenOutdoorChannelModel))
            {
                throw new ArgumentNullException(nameof(model));
            }

            // The flag is added on top of the common channel XML that the base produces.
            var xElement = base.Serialize(model) as XElement;
            var xmlInterpreter = CreateXmlInterpreter(xElement);

            xmlInterpreter.SetCustomTypeNode(@"AttachedToPowerSupply", sirenOutdoorChannelModel.AttachedToPowerSupply);

            return xmlInterpreter.XmlFile;
        }

        /// <inheritdoc />
        public override XElement GetXmlTemplate()
        {
            // Returns a new XElement parsed from the template resource each time.
            return XElement.Parse(NotTranslatedResources.SpecializedXmlTemplates.AlarmSystemSirenOutdoorWirelessChannelTemplate);
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            if (!(serviceObject is ISirenOutdoorWirelessChannelModel model))
            {
                throw new ArgumentNullException(nameof(serviceObject));
            }

            // Base parsing runs first, and the one extra value is then read from the same
            // interpreter.
            base.InternalParse(xmlInterpreter, model);

            model.AttachedToPowerSupply = xmlInterpreter.GetCustomTypeValue<bool>(@"AttachedToPowerSupply");
        }
    }
}
