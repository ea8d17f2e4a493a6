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
    ///     Parser for the <see cref="IMotionDetectorCamWirelessChannelModel" /> model.
    /// </summary>
    public class MotionDetectorCamWirelessChannelModelParser : TypedChannelModelParser
    {
        /// <summary>
        ///     The name of the generic parameter set of the channel.
        /// </summary>
        private static readonly string GenericParameterSetName = GenericParameterSetNames.GetParameterSetName(typeof(IMotionDetectorCamWirelessChannelModel));

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="MotionDetectorCamWirelessChannelModelParser" /> class.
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
        public MotionDetectorCamWirelessChannelModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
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
                // Must match the type value stored in the serialized XML; otherwise camera motion
                // detector channels are not matched to this parser.
                return "de.selsatia.schema.channels.Alarm.Wireless.MotionDetectorCam";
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
            // Only the id comes from the syndication item; the five empty channel-information
            // strings stay in place until Parse fills the model.
            var channelModel = new MotionDetectorCamWirelessChannelModel(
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
            var channelModel = model as IMotionDetectorCamWirelessChannelModel;

            // A null model and a model of another channel type both throw ArgumentNullException
            // here, because the "as" cast returns null.
            if (channelModel == null)
            {
                throw new ArgumentNullException("model");
            }

            // The base class writes the common channel nodes, and the camera detector's four
            // fields are added to that same element.
            var xContainer = base.Serialize(model as IChannelModel) as XElement;
            var interpreter = CreateXmlInterpreter(xContainer);
            // Unlike the plain motion detector, this one writes a second detector profile and has
            // no EntryDoorDevice node.
            interpreter.SetGenericNode("StayArmed", channelModel.StayArmed);
            interpreter.SetGenericNode("DetectorProfile1", channelModel.DetectorProfile1);
            interpreter.SetGenericNode("DetectorProfile2", channelModel.DetectorProfile2);
            interpreter.SetGenericNode("TwoTrigger", channelModel.TwoTrigger);
            return interpreter.XmlFile;
        }

        /// <summary>
        ///     Returns an <see cref="XElement" /> with the basic structure of the model.
        /// </summary>
        /// <returns>The XML structure.</returns>
        public override XElement GetXmlTemplate()
        {
            // Parses the template resource fresh on each call, so each caller gets its own
            // element.
            return XElement.Parse(SpecializedXmlTemplates.AlarmSystemMotionDetectorCamWirelessChannelTemplate);
        }

        /// <summary>
        ///     Fills the <see cref="IServiceObject" /> parameter with the parsed data by the <see cref="IXmlInterpreter" /> parameter.
        /// </summary>
        /// <param name="xmlInterpreter">The <see cref="IXmlInterpreter" />.</param>
        /// <param name="serviceObject">The <see cref="IServiceObject" />.</param>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            var channelModel = serviceObject as IMotionDetectorCamWirelessChannelModel;
            if (channelModel == null)
            {
                throw new ArgumentNullException("serviceObject");
            }

            // The base fields are read first; the two profiles are read as int and the two flags
            // as bool, mirroring Serialize.
            base.InternalParse(xmlInterpreter, channelModel);
            channelModel.StayArmed = xmlInterpreter.GetCustomTypeValue<bool>("StayArmed");
            channelModel.DetectorProfile1 = xmlInterpreter.GetCustomTypeValue<int>("DetectorProfile1");
            channelModel.DetectorProfile2 = xmlInterpreter.GetCustomTypeValue<int>("DetectorProfile2");
            channelModel.TwoTrigger = xmlInterpreter.GetCustomTypeValue<bool>("TwoTrigger");
        }

        #endregion
    }
}
