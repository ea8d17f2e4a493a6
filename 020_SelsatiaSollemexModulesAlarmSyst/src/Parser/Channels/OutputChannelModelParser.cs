namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Channels
{
    using ConfigurationServiceClient.Contracts;
    using Contracts;
    using Contracts.Models;
    using Core.Contracts;
    using Core.Contracts.Channel;
    using Core.Contracts.Parameter;
    using Model.Channels;
    using Provider;
    using System;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using static Core.Contracts.GenericParameterSetNames;

    /// <summary>
    ///     Provides methods to serialize and parse an instance of type <see cref="IOutputChannelModel" />
    ///     through the <see cref="TypedChannelModelParser" />
    /// </summary>
    public class OutputChannelModelParser : TypedChannelModelParser
    {
        /// <summary>
        ///     Stores the generic parameter set name for serializing all generic properties of the model.
        /// </summary>
        private static readonly string GenericParameterSetName = GenericParameterSetNames.GetParameterSetName(typeof(IOutputChannelModel));

        /// <summary>
        ///     Initializes a new instance of the <see cref="OutputChannelModelParser" /> class.
        /// </summary>
        /// <param name="xmlInterpreterCreator">
        ///     The delegate to create an instance of <see cref="IXmlInterpreter" />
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
        public OutputChannelModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher xmlGenerator, Func<IIdObject, IChannelInformation, IChannelModel> createChannelModel, Func<string, IParameterModelsParser> parameterModelsParserCreator, Func<IParameterSetsModel> parameterSetsCreator, IParameterDependenciesFactory parameterDependenciesFactory)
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
            // Type identifier that marks this parser's XML as an alarm output channel; it must
            // match the identifier used by the stored data.
            get { return "de.selsatia.schema.channels.Alarm.Output"; }
        }

        /// <summary>
        /// Creates the specified syndication item.
        /// </summary>
        /// <param name="syndicationItem">The syndication item.</param>
        /// <returns>
        /// Arbitrary <see cref="IServiceObject" /> to be created
        /// </returns>
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // Placeholder channel information with empty texts, false flags, zeros and nulls;
            // Parse overwrites it from the syndication item.
            var result = new OutputChannelModel(syndicationItem.Id, new ChannelInformation(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, false, 0, 0, 0, null, null, null, null), ParameterSetsCreator);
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
            var outputChannelModel = model as IOutputChannelModel;
            if (outputChannelModel == null)
            {
                throw new ArgumentNullException("model");
            }

            var result = base.Serialize(model) as XElement;
            var xmlInterpreter = CreateXmlInterpreter(result);

            // Must run before the event lists are written, so the arm away, arm to stay and disarm
            // lists come from the current SelectedEvents and not from stale values.
            UpdateSpecificEvents(outputChannelModel);
            xmlInterpreter.SetCustomTypeNode("OutputContactType", outputChannelModel.OutputContactType);
            xmlInterpreter.SetListToNode("SelectedEvents", ' ', outputChannelModel.SelectedEvents);
            xmlInterpreter.SetListToNode("ArmAwayEvents", ' ', outputChannelModel.ArmAwayEvents);
            xmlInterpreter.SetListToNode("ArmToStayEvents", ' ', outputChannelModel.ArmToStayEvents);
            xmlInterpreter.SetListToNode("DisarmEvents", ' ', outputChannelModel.DisarmEvents);
            xmlInterpreter.SetNode("ContactName", outputChannelModel.ContactName);
            // XmlConvert writes culture-independent text ("true"/"false", plain digits), so the
            // values read back the same under any UI culture.
            xmlInterpreter.SetNode("UseDuration", XmlConvert.ToString(outputChannelModel.UseDuration));
            xmlInterpreter.SetNode("Duration", XmlConvert.ToString(outputChannelModel.Duration));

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
            return XElement.Parse(NotTranslatedResources.SpecializedXmlTemplates.AlarmSystemOutputChannelTemplate);
        }

        /// <summary>
        /// Inherited classes can expand parse logic
        /// </summary>
        /// <param name="xmlInterpreter">The XML interpreter.</param>
        /// <param name="serviceObject">The service object.</param>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            var model = serviceObject as IOutputChannelModel;
            if (model == null)
            {
                // A service object of another type is reported as a null argument.
                throw new ArgumentNullException("serviceObject");
            }

            // The base class parses the shared channel data before the output-specific nodes are
            // read.
            base.InternalParse(xmlInterpreter, model);
            model.OutputContactType = xmlInterpreter.GetCustomTypeValue<Contracts.Types.IoContactType>("OutputContactType");
            // The derived event lists are read as stored; they are only rebuilt from
            // SelectedEvents on serialize.
            model.SelectedEvents.Update(xmlInterpreter.GetListFromNode("SelectedEvents", ' '));
            model.ArmAwayEvents.Update(xmlInterpreter.GetListFromNode("ArmAwayEvents", ' '));
            model.ArmToStayEvents.Update(xmlInterpreter.GetListFromNode("ArmToStayEvents", ' '));
            model.DisarmEvents.Update(xmlInterpreter.GetListFromNode("DisarmEvents", ' '));
            model.ContactName = xmlInterpreter.GetNodeValue("ContactName");
            model.UseDuration = xmlInterpreter.GetCustomTypeValue<bool>("UseDuration");
            model.Duration = xmlInterpreter.GetCustomTypeValue<int>("Duration");
        }

        /// <summary>
        /// Updates the arm away, arm to stay and disarm events within the model to be in sync with the selected events.
        /// </summary>
        /// <param name="model">The model.</param>
        private void UpdateSpecificEvents(IOutputChannelModel model)
        {
            // A group counts as selected only when its enum name appears exactly in
            // SelectedEvents; names of other event kinds are ignored.
            var selectedGroups = System.Enum.GetValues(typeof(Contracts.Types.AlarmEventGroup)).Cast<Contracts.Types.AlarmEventGroup>()
                .Where(groupEvent => model.SelectedEvents.Contains(groupEvent.ToString()))
                .ToList();

            // Each derived list is fully replaced, so entries left from groups that are no longer
            // selected are dropped.
            model.ArmAwayEvents.Update(AlarmEventGroupFactory.GetOutputEventsArmAway(selectedGroups.ToArray()).ToList());
            model.ArmToStayEvents.Update(AlarmEventGroupFactory.GetOutputEventsArmStay(selectedGroups.ToArray()).ToList());
            model.DisarmEvents.Update(AlarmEventGroupFactory.GetOutputEventsDisarm(selectedGroups.ToArray()).ToList());
        }
    }
}
