using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Channels
{
    /// <summary>
    ///     Parser for the <see cref="IChannelModel" /> model.
    /// </summary>
    public class WirelessTechnicalContactChannelModelParser : InputChannelModelParser
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="WirelessTechnicalContactChannelModelParser" /> class.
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
        public WirelessTechnicalContactChannelModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
                                                          ITemplateFetcher xmlGenerator,
                                                          Func<IIdObject, IChannelInformation, IChannelModel> createChannelModel,
                                                          Func<string, IParameterModelsParser> parameterModelsParserCreator,
                                                          Func<IParameterSetsModel> parameterSetsCreator,
                                                          IParameterDependenciesFactory parameterDependenciesFactory)
            : base(
                   xmlInterpreterCreator,
                   xmlGenerator,
                   createChannelModel,
                   parameterModelsParserCreator,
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
                // Must match the type value stored in the serialized XML; otherwise technical
                // contact channels are not matched here. This parser derives from
                // InputChannelModelParser and passes the parser creator on unchanged, so it adds
                // no generic parameter set of its own.
                return "de.selsatia.schema.channels.Alarm.Wireless.TechnicalContact";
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
            // Only the id comes from the syndication item; the empty channel-information strings
            // are placeholders until Parse runs.
            var channelModel = new WirelessTechnicalContactChannelModel(
                                   syndicationItem.Id,
                                   new ChannelInformation(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, false), ParameterSetsCreator);

            // Parse fills the model in place; serialization and template handling are inherited
            // unchanged from InputChannelModelParser.
            Parse(channelModel, syndicationItem);

            return channelModel;
        }

        #endregion
    }
}
