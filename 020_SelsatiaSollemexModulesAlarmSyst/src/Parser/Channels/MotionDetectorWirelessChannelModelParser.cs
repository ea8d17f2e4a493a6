using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels;
using Selsatia.Sollemex.NotTranslatedResources;

using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Channels
{
    /// <summary>
    ///     Parser for the <see cref="IMotionDetectorWirelessChannelModel" /> model.
    /// </summary>
    public class MotionDetectorWirelessChannelModelParser : TypedChannelModelParser
    {
        /// <summary>
        ///     The name of the generic parameter set of the channel.
        /// </summary>
        private static readonly string GenericParameterSetName = GenericParameterSetNames.GetParameterSetName(typeof(IMotionDetectorWirelessChannelModel));

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="MotionDetectorWirelessChannelModelParser" /> class.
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
        public MotionDetectorWirelessChannelModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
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
                // Must match the type value stored in the serialized XML; otherwise motion
                // detector channels without a camera are not matched here.
                return "de.selsatia.schema.channels.Alarm.Wireless.MotionDetector";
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
            // Only the id is taken from the syndication item; the empty channel-information
            // strings are filled later by Parse.
            var channelModel = new MotionDetectorWirelessChannelModel(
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
            var channelModel = model as IMotionDetectorWirelessChannelModel;

            // A null model or a model of a different channel type both throw
            // ArgumentNullException, since the "as" cast gives null for either.
            if (channelModel == null)
            {
                throw new ArgumentNullException("model");
            }

            // The common channel XML comes from the base class, and the four motion-detector
            // fields are appended to it.
            var xContainer = base.Serialize(model as IChannelModel) as XElement;
            var interpreter = CreateXmlInterpreter(xContainer);
            // This detector writes one profile plus EntryDoorDevice; the names must match those
            // read in InternalParse.
            interpreter.SetGenericNode("StayArmed", channelModel.StayArmed);
            interpreter.SetGenericNode("DetectorProfile1", channelModel.DetectorProfile1);
            interpreter.SetGenericNode("TwoTrigger", channelModel.TwoTrigger);
            interpreter.SetGenericNode("EntryDoorDevice", channelModel.EntryDoorDevice);
            return interpreter.XmlFile;
        }

        /// <summary>
        ///     Returns an <see cref="XElement" /> with the basic structure of the model.
        /// </summary>
        /// <returns>The XML structure.</returns>
        public override XElement GetXmlTemplate()
        {
            // Each call parses a new element from the resource, so no template instance is shared
            // between callers.
            return XElement.Parse(SpecializedXmlTemplates.AlarmSystemMotionDetectorWirelessChannelTemplate);
        }

        /// <summary>
        ///     Fills the <see cref="IServiceObject" /> parameter with the parsed data by the <see cref="IXmlInterpreter" /> parameter.
        /// </summary>
        /// <param name="xmlInterpreter">The <see cref="IXmlInterpreter" />.</param>
        /// <param name="serviceObject">The <see cref="IServiceObject" />.</param>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            var channelModel = serviceObject as IMotionDetectorWirelessChannelModel;
            if (channelModel == null)
            {
                throw new ArgumentNullException("serviceObject");
            }

            // The base fields come first, then StayArmed, TwoTrigger and EntryDoorDevice as bool
            // and DetectorProfile1 as int.
            base.InternalParse(xmlInterpreter, channelModel);
            channelModel.StayArmed = xmlInterpreter.GetCustomTypeValue<bool>("StayArmed");
            channelModel.DetectorProfile1 = xmlInterpreter.GetCustomTypeValue<int>("DetectorProfile1");
            channelModel.TwoTrigger = xmlInterpreter.GetCustomTypeValue<bool>("TwoTrigger");
            channelModel.EntryDoorDevice = xmlInterpreter.GetCustomTypeValue<bool>("EntryDoorDevice");
        }

        #endregion
    }
}
