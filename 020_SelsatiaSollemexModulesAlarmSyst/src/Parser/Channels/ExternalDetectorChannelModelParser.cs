/*
 * Reads and writes external detector security-area channels. On top of the inherited channel
 * handling it carries nine string values, one for each alarm kind: burglar, burglar while
 * away-armed, medical, panic, vitality confirmation, sabotage, technical, urgent technical and
 * fire. Each value sits under a ComponentId path. Serialize writes them into the XML from
 * base.Serialize, and InternalParse reads them back after base.InternalParse. Both methods must
 * use the same nine paths, or a value written by one will not be found by the other.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels;


namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Channels
{
    /// <summary>
    /// Responsible for parsing an <see cref="ExternalDetectorChannelModel"/> from an XML file.
    /// </summary>
    public class ExternalDetectorChannelModelParser : TypedChannelModelParser
    {
        /// <summary>
        /// Looked up once per type from IExternalDetectorChannelModel; the constructor passes it to
        /// parameterModelsParserCreator.
        /// </summary>
        private static readonly string GenericParameterSetName =
            GenericParameterSetNames.GetParameterSetName(typeof(IExternalDetectorChannelModel));

        public ExternalDetectorChannelModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
            ITemplateFetcher xmlGenerator,
            Func<IIdObject, IChannelInformation, IChannelModel> createChannelModel,
            Func<string, IParameterModelsParser> parameterModelsParserCreator,
            Func<IParameterSetsModel> parameterSetsCreator, IParameterDependenciesFactory parameterDependenciesFactory)
            : base(xmlInterpreterCreator, xmlGenerator, createChannelModel,
            parameterModelsParserCreator.Invoke(GenericParameterSetName), parameterSetsCreator, parameterDependenciesFactory)
        {
        }

        /// <summary>
        /// This URN is among those the generic alarm-component channel parser excludes, so that
        /// parser never claims these channels.
        /// </summary>
        protected override string TypeUrn => "de.selsatia.schema.channels.Alarm.ExternalDetectorSecurityArea";

        /// <inheritdoc />
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // Only the id comes from the syndication item; the channel information starts empty
            // and the inherited Parse takes over.
            var externalDetectorChannelModel =
                new ExternalDetectorChannelModel(
                    syndicationItem.Id, new ChannelInformation(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, false), ParameterSetsCreator);

            Parse(externalDetectorChannelModel, syndicationItem);

            return externalDetectorChannelModel;
        }

        /// <inheritdoc />
        public override XNode Serialize(IServiceObject model)
        {
            // Throws ArgumentNullException for any model that is not an
            // IExternalDetectorChannelModel.
            if (!(model is IExternalDetectorChannelModel externalDetectorChannelModel))
            {
                throw new ArgumentNullException(nameof(model));
            }

            // The common channel nodes come from the base serializer, and the interpreter built
            // over that output adds the nine component ids.
            var xElement = base.Serialize(model) as XElement;
            var xmlInterpreter = CreateXmlInterpreter(xElement);

            // The hyphenated path names must match InternalParse exactly; for example,
            // BurglarAlarmAwayArmed is stored under ComponentId.Burglar-Alarm-Away-Armed in both
            // directions.
            xmlInterpreter.SetNode(@"ComponentId.Burglar-Alarm", externalDetectorChannelModel.BurglarAlarm);
            xmlInterpreter.SetNode(@"ComponentId.Burglar-Alarm-Away-Armed", externalDetectorChannelModel.BurglarAlarmAwayArmed);
            xmlInterpreter.SetNode(@"ComponentId.Medical-Alarm", externalDetectorChannelModel.MedicalAlarm);
            xmlInterpreter.SetNode(@"ComponentId.Panic-Alarm", externalDetectorChannelModel.PanicAlarm);
            xmlInterpreter.SetNode(@"ComponentId.Vitality-Confirmation", externalDetectorChannelModel.VitalityConfirmation);
            xmlInterpreter.SetNode(@"ComponentId.Sabotage-Alarm", externalDetectorChannelModel.SabotageAlarm);
            xmlInterpreter.SetNode(@"ComponentId.Technical-Alarm", externalDetectorChannelModel.TechnicalAlarm);
            xmlInterpreter.SetNode(@"ComponentId.Technical-Urgent-Alarm", externalDetectorChannelModel.TechnicalUrgentAlarm);
            xmlInterpreter.SetNode(@"ComponentId.Fire-Alarm", externalDetectorChannelModel.FireAlarm);

            return xmlInterpreter.XmlFile;
        }

        /// <inheritdoc />
        public override XElement GetXmlTemplate()
        {
            // Parses a new XElement from the module's template resource on each call.
            return XElement.Parse(NotTranslatedResources.SpecializedXmlTemplates.AlarmSystemExternalDetectorChannelTemplate);
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            // Same type guard as Serialize, here naming the model parameter.
            if (!(model is IExternalDetectorChannelModel externalDetectorChannelModel))
            {
                throw new ArgumentNullException(nameof(model));
            }

            // The base fields are read first, then the nine component ids in the same order that
            // Serialize writes them.
            base.InternalParse(xmlInterpreter, externalDetectorChannelModel);

            externalDetectorChannelModel.BurglarAlarm =
                xmlInterpreter.GetNodeValue(@"ComponentId.Burglar-Alarm");
            externalDetectorChannelModel.BurglarAlarmAwayArmed =
                xmlInterpreter.GetNodeValue(@"ComponentId.Burglar-Alarm-Away-Armed");
            externalDetectorChannelModel.MedicalAlarm =
                xmlInterpreter.GetNodeValue(@"ComponentId.Medical-Alarm");
            externalDetectorChannelModel.PanicAlarm =
                xmlInterpreter.GetNodeValue(@"ComponentId.Panic-Alarm");
            externalDetectorChannelModel.VitalityConfirmation =
                xmlInterpreter.GetNodeValue(@"ComponentId.Vitality-Confirmation");
            externalDetectorChannelModel.SabotageAlarm =
                xmlInterpreter.GetNodeValue(@"ComponentId.Sabotage-Alarm");
            externalDetectorChannelModel.TechnicalAlarm =
                xmlInterpreter.GetNodeValue(@"ComponentId.Technical-Alarm");
            externalDetectorChannelModel.TechnicalUrgentAlarm =
                xmlInterpreter.GetNodeValue(@"ComponentId.Technical-Urgent-Alarm");
            externalDetectorChannelModel.FireAlarm =
                xmlInterpreter.GetNodeValue(@"ComponentId.Fire-Alarm");
        }
    }
}
