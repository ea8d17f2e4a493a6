namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Channels
{
    using ConfigurationServiceClient.Contracts;
    using Contracts;
    using Contracts.Models;
    using Core.Contracts;
    using Core.Contracts.Channel;
    using Core.Contracts.Parameter;
    using Model.Channels;
    using System;
    using System.Xml.Linq;
    using static Core.Contracts.GenericParameterSetNames;

    /// <summary>
    ///     Provides methods to serialize and parse an instance of type <see cref="IInputChannelModel" />.
    /// </summary>
    public class InputChannelModelParser : TypedChannelModelParser
    {
        /// <summary>
        ///     Stores the generic parameter set name for serializing all generic properties of the model.
        /// </summary>
        private static readonly string GenericParameterSetName = GenericParameterSetNames.GetParameterSetName(typeof(IInputChannelModel));

        /// <summary>
        ///     Initializes a new instance of the <see cref="InputChannelModelParser" /> class.
        /// </summary>
        /// <param name="xmlInterpreterCreator">
        ///     delegate to create an instance of <see cref="IXmlInterpreter" />
        /// </param>
        /// <param name="xmlGenerator">The XML template generator.</param>
        /// <param name="createChannelModel">Creator of a channel model of type <see cref="IChannelModel" />.</param>
        /// <param name="parameterModelsParserCreator">Creator of the parameterModelsParser</param>
        /// <param name="parameterSetsCreator">Creator of the parameter sets model</param>
        /// <param name="parameterDependenciesFactory">The <see cref="IParameterDependenciesFactory"/></param>
        /// <exception cref="ArgumentNullException">xmlInterpreterCreator</exception>
        /// <exception cref="ArgumentNullException">xmlGenerator</exception>
        /// <exception cref="ArgumentNullException">createChannelModel</exception>
        /// <exception cref="ArgumentNullException">parameterModelsParserCreator</exception>
        /// <exception cref="ArgumentNullException">parameterSetsCreator</exception>
        /// <exception cref="ArgumentNullException">parameterDependenciesFactory</exception>
        public InputChannelModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher xmlGenerator, Func<IIdObject, IChannelInformation, IChannelModel> createChannelModel, Func<string, IParameterModelsParser> parameterModelsParserCreator, Func<IParameterSetsModel> parameterSetsCreator, IParameterDependenciesFactory parameterDependenciesFactory)
            : base(xmlInterpreterCreator, xmlGenerator, createChannelModel, parameterModelsParserCreator(GenericParameterSetName), parameterSetsCreator, parameterDependenciesFactory)
        {
        }

        /// <summary>
        /// Gets the type urn.
        /// </summary>
        /// <value>
        /// The type urn.
        /// </value>
        protected override string TypeUrn
        {
            // Type identifier that marks this parser's XML as an alarm input channel; it must
            // match the identifier used by the stored data.
            get { return "de.selsatia.schema.channels.Alarm.Input"; }
        }

        /// <summary>
        /// Creates the specified syndication item.
        /// </summary>
        /// <param name="syndicationItem">The syndication item.</param>
        /// <returns>Arbitrary <see cref="IServiceObject" /> to be created</returns>
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // Placeholder channel information with empty texts, false flags, zeros and nulls;
            // Parse fills the model from the syndication item right after.
            var result = new InputChannelModel(syndicationItem.Id, new ChannelInformation(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, false, 0, 0, 0, null, null, null, null), ParameterSetsCreator);
            Parse(result, syndicationItem);
            return result;
        }

        /// <summary>
        /// Serializes the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>Returns XNode.</returns>
        /// <exception cref="ArgumentNullException">model</exception>
        public override XNode Serialize(IServiceObject model)
        {
            // A null model and a model of another type both end in ArgumentNullException.
            var inputChannelModel = model as IInputChannelModel;
            if (inputChannelModel == null)
            {
                throw new ArgumentNullException("model");
            }

            // The base class writes the shared channel nodes first; the nodes below are then set
            // on that same element.
            var result = base.Serialize(model) as XElement;
            var xmlInterpreter = CreateXmlInterpreter(result);

            xmlInterpreter.SetCustomTypeNode("InputContactType", inputChannelModel.InputContactType);
            // Events are written as one space-separated list, so an event name must not contain a
            // space, or it reads back as two entries.
            xmlInterpreter.SetListToNode("SelectedEvents", ' ', inputChannelModel.SelectedEvents);
            xmlInterpreter.SetGenericNode("EntryDoorDevice", inputChannelModel.EntryDoorDevice);
            xmlInterpreter.SetGenericNode("IsChimed", inputChannelModel.IsChimed);
            xmlInterpreter.SetGenericNode("StayArmed", inputChannelModel.StayArmed);
            xmlInterpreter.SetNode("ContactName", inputChannelModel.ContactName);

            return xmlInterpreter.XmlFile;
        }

        /// <summary>
        /// Gets the SELSATIA XML template.
        /// </summary>
        /// <returns>
        /// Returns the template.
        /// </returns>
        public override XElement GetXmlTemplate()
        {
            // Each call parses a new template element, so callers can change it without affecting
            // later calls.
            return XElement.Parse(NotTranslatedResources.SpecializedXmlTemplates.AlarmSystemInputChannelTemplate);
        }

        /// <summary>
        /// Inherited classes can expand parse logic
        /// </summary>
        /// <param name="xmlInterpreter">The XML interpreter.</param>
        /// <param name="serviceObject">The service object.</param>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            // A service object of another type is reported as a null argument.
            var model = serviceObject as IInputChannelModel;
            if (model == null)
            {
                throw new ArgumentNullException("serviceObject");
            }

            // The base class parses the shared channel data before the input-specific nodes are
            // read.
            base.InternalParse(xmlInterpreter, model);

            model.InputContactType = xmlInterpreter.GetCustomTypeValue<Contracts.Types.IoContactType>("InputContactType");
            model.EntryDoorDevice = xmlInterpreter.GetCustomTypeValue<bool>("EntryDoorDevice");
            model.IsChimed = xmlInterpreter.GetCustomTypeValue<bool>("IsChimed");
            model.StayArmed = xmlInterpreter.GetCustomTypeValue<bool>("StayArmed");
            model.ContactName = xmlInterpreter.GetNodeValue("ContactName");
            // Update fills the existing event collection rather than replacing it, so references
            // held to SelectedEvents stay valid.
            model.SelectedEvents.Update(xmlInterpreter.GetListFromNode("SelectedEvents", ' '));
        }
    }
}
