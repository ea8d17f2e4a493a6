/*
 * Builds and writes generic alarm-component channel models from XML. CanExecute claims each
 * channel whose ChannelTypeUrn starts with the alarm channel prefix, unless the URN is on the
 * exclusion list. Create makes an AlarmComponentChannelModel and hands it to the inherited Parse,
 * and Serialize returns what the inherited BeginSerialize produces. The model carries no fields
 * beyond what the base class handles, so InternalParse only checks the model type and then
 * delegates.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Channels
{
    /// <summary>
    /// Responsible for parsing an <see cref="AlarmComponentChannelModel"/> from an XML file.
    /// </summary>
    public class AlarmComponentChannelModelParser : TypedChannelModelParser
    {
        /// <summary>
        /// Computed once per parser type from the model interface. The constructor passes it to
        /// parameterModelsParserCreator, so the base class receives a parameter parser bound to
        /// that set.
        /// </summary>
        private static readonly string GenericParameterSetName =
            GenericParameterSetNames.GetParameterSetName(typeof(IAlarmComponentChannelModel));

        /// <summary>
        /// Serves both as the prefix test in CanExecute and as TypeUrn. It ends in a dot, so the
        /// bare "...channels.Alarm" URN does not match; something must follow the Alarm segment.
        /// </summary>
        private const string AlarmComponentUrnStart = "de.selsatia.schema.channels.Alarm.";

        //We have to explicitly exclude channel typeUrns from this module which start with "de.selsatia.schema.channels.Alarm."
        private static readonly string[] ExcludedChannelUrns =
        {
            "de.selsatia.schema.channels.Alarm.ControlUnit",
            "de.selsatia.schema.channels.Alarm.SecurityArea",
            "de.selsatia.schema.channels.Alarm.Input",
            "de.selsatia.schema.channels.Alarm.Output",

            "de.selsatia.schema.channels.Alarm.Wireless.MotionDetector",
            "de.selsatia.schema.channels.Alarm.Wireless.MotionDetectorCam",
            "de.selsatia.schema.channels.Alarm.Wireless.GlassBreakDetector",
            "de.selsatia.schema.channels.Alarm.Wireless.DoorWindowContact",
            "de.selsatia.schema.channels.Alarm.Wireless.TechnicalContact",
            "de.selsatia.schema.channels.Alarm.Wireless.Keypad",

            "de.selsatia.schema.channels.Alarm.ExternalDetectorSecurityArea",
            "de.selsatia.schema.channels.Alarm.Wireless.SirenOutdoor"
           
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmComponentChannelModelParser"/> class.
        /// </summary>
        public AlarmComponentChannelModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
            ITemplateFetcher xmlGenerator,
            Func<IIdObject, IChannelInformation, IChannelModel> createChannelModel,
            Func<string, IParameterModelsParser> parameterModelsParserCreator,
            Func<IParameterSetsModel> parameterSetsCreator, IParameterDependenciesFactory parameterDependenciesFactory)
            : base(xmlInterpreterCreator, xmlGenerator, createChannelModel,
                  parameterModelsParserCreator.Invoke(GenericParameterSetName), parameterSetsCreator, parameterDependenciesFactory)
        {
        }

        /// <summary>
        /// Returns the prefix rather than one full URN, because CanExecute accepts a whole family
        /// of alarm channel types.
        /// </summary>
        protected override string TypeUrn => AlarmComponentUrnStart;

        /// <inheritdoc />
        public override bool CanExecute(XElement content)
        {
            // Example: "...Alarm.Wireless.Keypad" passes the prefix test but is on the exclusion
            // list, so the result is false, while an Alarm URN not on the list gives true. Both
            // checks are case-sensitive. The list includes the TypeUrns of the dedicated
            // door/window contact, external detector and outdoor siren parsers next to this one.
            var urn = CreateXmlInterpreter(content).GetNodeValue(@"ChannelTypeUrn");
            return urn.StartsWith(AlarmComponentUrnStart) && !ExcludedChannelUrns.Contains(urn);
        }

        /// <inheritdoc />
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The channel information starts as five empty strings and two false flags, and the id
            // is the only value taken straight from the syndication item.
            var alarmComponentChannelModel =
                new AlarmComponentChannelModel(syndicationItem.Id, new ChannelInformation(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, false), ParameterSetsCreator);

            Parse(alarmComponentChannelModel, syndicationItem);

            return alarmComponentChannelModel;
        }

        /// <inheritdoc />
        public override XNode Serialize(IServiceObject model)
        {
            // Rejects any model that does not implement IAlarmComponentChannelModel by throwing
            // ArgumentNullException for model.
            if (!(model is IAlarmComponentChannelModel))
            {
                throw new ArgumentNullException(nameof(model));
            }

            // Returns the interpreter's XML unchanged, since this model adds no nodes of its own.
            return BeginSerialize(model).XmlFile;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            // Same type guard as Serialize; after it, parsing is done entirely by the base
            // implementation.
            if (!(serviceObject is IAlarmComponentChannelModel alarmComponentModel))
            {
                throw new ArgumentNullException(nameof(serviceObject));
            }

            base.InternalParse(xmlInterpreter, alarmComponentModel);
        }
    }
}
