using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Channels
{
    /// <summary>
    ///     Parser for the <see cref="IGlassBreakDetectorWirelessChannelModel" /> model.
    /// </summary>
    public class GlassBreakDetectorWirelessChannelModelParser : TypedChannelModelParser
    {
        /// <summary>
        ///     The name of the generic parameter set of the channel.
        /// </summary>
        private static readonly string GenericParameterSetName = GenericParameterSetNames.GetParameterSetName(typeof(IGlassBreakDetectorWirelessChannelModel));

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="GlassBreakDetectorWirelessChannelModelParser" /> class.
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
        public GlassBreakDetectorWirelessChannelModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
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
                // Must match the type value stored in the serialized XML exactly; a changed string
                // stops stored glass-break channels from being recognised by this parser.
                return "de.selsatia.schema.channels.Alarm.Wireless.GlassBreakDetector";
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
            // The channel information starts as five empty strings; only the id comes from the
            // syndication item, and everything else is filled by Parse below.
            var channelModel = new GlassBreakDetectorWirelessChannelModel(
                                   syndicationItem.Id,
                                   new ChannelInformation(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, false), ParameterSetsCreator);

            // Parse fills the model in place, so the returned object holds the parsed values and
            // not just the empty defaults.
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
            var channelModel = model as IGlassBreakDetectorWirelessChannelModel;

            // Throws ArgumentNullException both for a null model and for a model of another
            // channel type, because the "as" cast yields null in either case.
            if (channelModel == null)
            {
                throw new ArgumentNullException("model");
            }

            // The base serialization writes the common channel nodes first, and the glass-break
            // fields are then written into that same element.
            var xContainer = base.Serialize(model as IChannelModel) as XElement;
            var interpreter = CreateXmlInterpreter(xContainer);
            // The node names here must match the names read back in InternalParse, or a saved
            // value will not round-trip.
            interpreter.SetGenericNode("StayArmed", channelModel.StayArmed);
            interpreter.SetGenericNode("DetectorProfile1", channelModel.DetectorProfile1);
            return interpreter.XmlFile;
        }

        /// <summary>
        ///     Returns an <see cref="XElement" /> with the basic structure of the model.
        /// </summary>
        /// <returns>The XML structure.</returns>
        public override XElement GetXmlTemplate()
        {
            // Parses the embedded template each time, so every caller gets a fresh element it can
            // change without affecting other callers.
            return XElement.Parse(Selsatia.Sollemex.NotTranslatedResources.SpecializedXmlTemplates.AlarmSystemGlassBreakDetectorWirelessChannelTemplate);
        }

        /// <summary>
        ///     Fills the <see cref="IServiceObject" /> parameter with the parsed data by the <see cref="IXmlInterpreter" /> parameter.
        /// </summary>
        /// <param name="xmlInterpreter">The <see cref="IXmlInterpreter" />.</param>
        /// <param name="serviceObject">The <see cref="IServiceObject" />.</param>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            var channelModel = serviceObject as IGlassBreakDetectorWirelessChannelModel;
            if (channelModel == null)
            {
                throw new ArgumentNullException("serviceObject");
            }

            // The base fields are read before the device-specific ones; StayArmed and
            // DetectorProfile1 are read as typed custom values, a bool and an int.
            base.InternalParse(xmlInterpreter, channelModel);
            channelModel.StayArmed = xmlInterpreter.GetCustomTypeValue<bool>("StayArmed");
            channelModel.DetectorProfile1 = xmlInterpreter.GetCustomTypeValue<int>("DetectorProfile1");
        }

        #endregion
    }
}
