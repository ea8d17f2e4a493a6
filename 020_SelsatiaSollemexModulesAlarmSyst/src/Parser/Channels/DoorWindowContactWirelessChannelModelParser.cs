/*
 * Reads and writes wireless door/window contact channels, which are identified by one full
 * TypeUrn. Both directions run the inherited channel logic first and then handle five booleans on
 * top: StayArmed, IsChimed, EntryDoorDevice, EnableInternal and EnableExternal. Serialize adds
 * them to the XML from base.Serialize, and InternalParse reads them after base.InternalParse has
 * filled the common fields. GetXmlTemplate supplies a template of its own from the module's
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

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Channels
{
    /// <summary>
    /// Responsible for parsing an <see cref="DoorWindowContactWirelessChannelModel"/> from an XML file.
    /// </summary>
    public class DoorWindowContactWirelessChannelModelParser : TypedChannelModelParser
    {
        /// <summary>
        /// Resolved once from IDoorWindowContactWirelessChannelModel and handed to the parameter
        /// parser factory in the constructor.
        /// </summary>
        private static readonly string GenericParameterSetName =
            GenericParameterSetNames.GetParameterSetName(typeof(IDoorWindowContactWirelessChannelModel));

        public DoorWindowContactWirelessChannelModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
            ITemplateFetcher xmlGenerator,
            Func<IIdObject, IChannelInformation, IChannelModel> createChannelModel,
            Func<string, IParameterModelsParser> parameterModelsParserCreator,
            Func<IParameterSetsModel> parameterSetsCreator, IParameterDependenciesFactory parameterDependenciesFactory)
            : base(xmlInterpreterCreator, xmlGenerator, createChannelModel,
            parameterModelsParserCreator.Invoke(GenericParameterSetName), parameterSetsCreator, parameterDependenciesFactory)
        {
        }

        /// <summary>
        /// This URN is on the exclusion list of the generic alarm-component channel parser, so that
        /// parser never claims these channels.
        /// </summary>
        protected override string TypeUrn => "de.selsatia.schema.channels.Alarm.Wireless.DoorWindowContact";

        /// <inheritdoc />
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // Only the id comes from the syndication item here; the channel information starts
            // empty before the inherited Parse runs.
            var doorWindowContactWirelessChannelModel =
                new DoorWindowContactWirelessChannelModel(
                    syndicationItem.Id, new ChannelInformation(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, false), ParameterSetsCreator);
            Parse(doorWindowContactWirelessChannelModel, syndicationItem);
            return doorWindowContactWirelessChannelModel;
        }

        /// <inheritdoc />
        public override XNode Serialize(IServiceObject model)
        {
            // Models of any other type are rejected with ArgumentNullException before anything is
            // written.
            if (!(model is IDoorWindowContactWirelessChannelModel doorWindowContactWirelessChannelModel))
            {
                throw new ArgumentNullException(nameof(model));
            }

            // The base output is wrapped in an interpreter so the five settings can be written on
            // top of the common channel nodes. The interpreter's XmlFile is what this method
            // returns.
            var xElement = base.Serialize(model) as XElement;
            var xmlInterpreter = CreateXmlInterpreter(xElement);

            // These node names must match the ones InternalParse reads. The values are written
            // with SetGenericNode but read back with GetCustomTypeValue<bool>.
            xmlInterpreter.SetGenericNode("StayArmed", doorWindowContactWirelessChannelModel.StayArmed);
            xmlInterpreter.SetGenericNode("IsChimed", doorWindowContactWirelessChannelModel.IsChimed);
            xmlInterpreter.SetGenericNode("EntryDoorDevice", doorWindowContactWirelessChannelModel.EntryDoorDevice);
            xmlInterpreter.SetGenericNode("EnableInternal", doorWindowContactWirelessChannelModel.EnableInternal);
            xmlInterpreter.SetGenericNode("EnableExternal", doorWindowContactWirelessChannelModel.EnableExternal);

            return xmlInterpreter.XmlFile;
        }

        /// <inheritdoc />
        public override XElement GetXmlTemplate()
        {
            // XElement.Parse builds a new tree from the resource string on each call, so a caller
            // can change the result without affecting later calls.
            return XElement.Parse(NotTranslatedResources.SpecializedXmlTemplates.AlarmSystemDoorWindowContactWirelessChannelTemplate);
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            if (!(serviceObject is IDoorWindowContactWirelessChannelModel doorWindowContactWirelessChannelModel))
            {
                throw new ArgumentNullException(nameof(serviceObject));
            }

            // The base fields are parsed first, and the five flags are then read from the same
            // interpreter.
            base.InternalParse(xmlInterpreter, doorWindowContactWirelessChannelModel);

            doorWindowContactWirelessChannelModel.StayArmed = xmlInterpreter.GetCustomTypeValue<bool>("StayArmed");
            doorWindowContactWirelessChannelModel.IsChimed = xmlInterpreter.GetCustomTypeValue<bool>("IsChimed");
            doorWindowContactWirelessChannelModel.EntryDoorDevice = xmlInterpreter.GetCustomTypeValue<bool>("EntryDoorDevice");

            doorWindowContactWirelessChannelModel.EnableInternal = xmlInterpreter.GetCustomTypeValue<bool>("EnableInternal");
            doorWindowContactWirelessChannelModel.EnableExternal = xmlInterpreter.GetCustomTypeValue<bool>("EnableExternal");
        }
    }
}
