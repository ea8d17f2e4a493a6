using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Channels
{
    /// <summary>
    ///     Parser for the <see cref="IKeypadWirelessChannelModel" /> model.
    /// </summary>
    public class KeypadWirelessChannelModelParser : TypedChannelModelParser
    {
        /// <summary>
        ///     The name of the generic parameter set of the channel.
        /// </summary>
        private static readonly string GenericParameterSetName = GenericParameterSetNames.GetParameterSetName(typeof(IKeypadWirelessChannelModel));

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="KeypadWirelessChannelModelParser" /> class.
        /// </summary>
        /// <param name="xmlInterpreterCreator">
        ///     The creator method for an <see cref="IXmlInterpreter" />
        /// </param>
        /// <param name="xmlGenerator">
        ///     Neccesary to generate the base xml structure.
        /// </param>
        /// <param name="createChannelModel">
        ///     The creator method for an <see cref="IChannelModel" />.
        /// </param>
        /// <param name="parameterModelsParserCreator">The parser for the parameter models of the channel</param>
        /// <param name="parameterSetsCreator">
        ///     The creator method for an <see cref="IParameterSetsModel" />.
        /// </param>
        /// <param name="parameterDependenciesFactory">The factory that supplies the <see cref="IParameterDependency" /></param>
        public KeypadWirelessChannelModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
                                                      ITemplateFetcher xmlGenerator,
                                                      Func<IIdObject, IChannelInformation, IChannelModel> createChannelModel,
                                                      Func<string, IParameterModelsParser> parameterModelsParserCreator,
                                                      Func<IParameterSetsModel> parameterSetsCreator,
                                                      IParameterDependenciesFactory parameterDependenciesFactory)
            : base(
                   xmlInterpreterCreator,
                   xmlGenerator,
                   createChannelModel,
                   parameterModelsParserCreator.Invoke(GenericParameterSetName),
                   parameterSetsCreator,
                   parameterDependenciesFactory)
        {
        }

        #endregion

        /// <summary>
        ///     Gets the type for the <see cref="IChannelModel" />. This value should be equivalent with the value inside
        ///     the serialized object.
        /// </summary>
        protected override string TypeUrn
        {
            get
            {
                // Must match the type value stored in the serialized XML exactly; otherwise stored
                // keypad channels are not matched to this parser.
                return "de.selsatia.schema.channels.Alarm.Wireless.Keypad";
            }
        }

        #region Methods

        /// <summary>
        ///     Method to create a serviceObject.
        /// </summary>
        /// <param name="syndicationItem">The <see cref="SimpleSyndicationItem" />.</param>
        /// <returns>The <see cref="IServiceObject" />.</returns>
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // Only the id is taken from the syndication item; the five empty channel-information
            // strings are placeholders until Parse fills the model.
            var channelModel = new KeypadWirelessChannelModel(
                                   syndicationItem.Id,
                                   new ChannelInformation(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, false), ParameterSetsCreator);

            Parse(channelModel, syndicationItem);

            return channelModel;
        }

        /// <summary>
        ///     Converts a service object to an <see cref="XContainer" />.
        /// </summary>
        /// <param name="model">The <see cref="IServiceObject" />.</param>
        /// <returns>The <see cref="XNode" />.</returns>
        public override XNode Serialize(IServiceObject model)
        {
            var channelModel = model as IKeypadWirelessChannelModel;

            // A null model or a non-keypad model both end here as ArgumentNullException, since the
            // "as" cast returns null for either.
            if (channelModel == null)
            {
                throw new ArgumentNullException("model");
            }

            // The common channel XML from the base class is extended in place with the keypad
            // nodes.
            var xContainer = base.Serialize(model as IChannelModel) as XElement;
            var interpreter = CreateXmlInterpreter(xContainer);
            // DoorModuleMode is written as a custom type, the power-supply flag as a generic node,
            // and the three component ids as plain node values.
            interpreter.SetCustomTypeNode("DoorModuleMode", channelModel.DoorModuleMode);
            interpreter.SetGenericNode("AttachedToPowerSupply", channelModel.AttachedToPowerSupply);
            // The dotted names address the Door-Locked, Door-Opened and Key-Switch-Tamper
            // component id nodes; the same paths are read back in InternalParse, so they must stay
            // identical in both places.
            interpreter.SetNode("ComponentId.Door-Locked", channelModel.DoorLocked);
            interpreter.SetNode("ComponentId.Door-Opened", channelModel.DoorOpened);
            interpreter.SetNode("ComponentId.Key-Switch-Tamper", channelModel.KeySwitchTamper);
            return interpreter.XmlFile;
        }

        /// <summary>
        ///     Returns an <see cref="XElement" /> with the basic structure of the model.
        /// </summary>
        /// <returns>The XML structure.</returns>
        public override XElement GetXmlTemplate()
        {
            // A new element is parsed from the resource on every call, so callers never share one
            // template instance.
            return XElement.Parse(Selsatia.Sollemex.NotTranslatedResources.SpecializedXmlTemplates.AlarmSystemKeyPadWirelessChannelTemplate);
        }

        /// <summary>
        ///     Fills the <see cref="IServiceObject" /> parameter with the parsed data by the <see cref="IXmlInterpreter" /> parameter.
        /// </summary>
        /// <param name="xmlInterpreter">The <see cref="IXmlInterpreter" />.</param>
        /// <param name="serviceObject">The <see cref="IServiceObject" />.</param>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            var channelModel = serviceObject as IKeypadWirelessChannelModel;
            if (channelModel == null)
            {
                throw new ArgumentNullException("serviceObject");
            }

            // The base fields come first, then the keypad fields; the component ids are read as
            // raw node values without any type conversion.
            base.InternalParse(xmlInterpreter, channelModel);
            // Read as DoorModuleModeType, so the stored value has to convert to that enum.
            channelModel.DoorModuleMode = xmlInterpreter.GetCustomTypeValue<DoorModuleModeType>("DoorModuleMode");
            channelModel.AttachedToPowerSupply = xmlInterpreter.GetCustomTypeValue<bool>("AttachedToPowerSupply");
            channelModel.DoorLocked = xmlInterpreter.GetNodeValue("ComponentId.Door-Locked");
            channelModel.DoorOpened = xmlInterpreter.GetNodeValue("ComponentId.Door-Opened");
            channelModel.KeySwitchTamper = xmlInterpreter.GetNodeValue("ComponentId.Key-Switch-Tamper");
        }

        #endregion
    }
}
