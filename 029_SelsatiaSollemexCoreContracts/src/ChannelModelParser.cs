/*
 * Converts channel entities between their XML content and IChannelModel objects. CanExecute
 * filters out timer, scene and most alarm channel types before any parsing. Create builds a blank
 * model through the injected factory and passes it to the inherited Parse, and InternalParse reads
 * the channel nodes. Serialize writes the same node names back, so parsing and serializing mirror
 * each other. Data-point lists are merged in place by EntityId, and parameters and parameter sets
 * are handed to an injected parameter models parser.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;


namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Handles entities of category Channel for the base parser; each instance holds one parameter
    /// models parser.
    /// </summary>
    public class ChannelModelParser : EntityParserBase
    {
        /// <summary>
        /// Factory for the model that Create fills; it receives the syndication item's id and a
        /// channel information object.
        /// </summary>
        private readonly Func<IIdObject, IChannelInformation, IChannelModel> createChannelModel;
        private readonly IParameterModelsParser parameterModelsParser;
        private readonly IParameterDependenciesFactory parameterDependenciesFactory;

        protected Func<IParameterSetsModel> ParameterSetsCreator { get; }

        /// <summary>
        /// Resolved once for the IChannelModel type and used by the public constructor to create
        /// the parameter models parser.
        /// </summary>
        private static readonly string GenericParameterSetName = GenericParameterSetNames.GetParameterSetName(typeof (IChannelModel));

        /// <summary>
        /// initializes the channel model parser
        /// </summary>
        public ChannelModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher xmlGenerator, Func<IIdObject, IChannelInformation, IChannelModel> createChannelModel, Func<string, IParameterModelsParser> parameterModelsParserCreator, Func<IParameterSetsModel> parameterSetsCreator, IParameterDependenciesFactory parameterDependenciesFactory)
            : base(xmlInterpreterCreator, xmlGenerator)
        {
            this.createChannelModel = createChannelModel;
            // The public constructor builds its parameter parser for the channel generic set name,
            // while the protected one below takes a ready parser from a derived class.
            parameterModelsParser = parameterModelsParserCreator(GenericParameterSetName);
            this.ParameterSetsCreator = parameterSetsCreator;
            this.parameterDependenciesFactory = parameterDependenciesFactory;
        }

        /// <summary>
        /// initializes the channel model parser
        /// </summary>
        protected ChannelModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher xmlGenerator, Func<IIdObject, IChannelInformation, IChannelModel> createChannelModel, IParameterModelsParser parameterModelsParser, Func<IParameterSetsModel> parameterSetsCreator, IParameterDependenciesFactory parameterDependenciesFactory)
            : base(xmlInterpreterCreator, xmlGenerator)
        {
            this.createChannelModel = createChannelModel;
            this.parameterModelsParser = parameterModelsParser;
            this.ParameterSetsCreator = parameterSetsCreator;
            this.parameterDependenciesFactory = parameterDependenciesFactory;
        }

        #region Overrides of Parser<IChannelModel>

        public override EntityType Category => EntityType.Channel;

        /// <summary>
        /// Entries ending in a dot act as prefixes in CanExecute; the others must match the channel
        /// type URN exactly.
        /// </summary>
        private static readonly string[] ExcludedChannelUrns = 
        {
            "de.selsatia.schema.channels.Alarm.", 
            "de.selsatia.schema.channels.Timer", 
            "de.selsatia.schema.channels.SwitchTime", 
            "de.selsatia.schema.channels.SwitchTimeSet", 
            "de.selsatia.schema.channels.FunctionTimer", 
            "de.selsatia.schema.channels.SceneSet"
        };

        /// <summary>
        /// Exceptions to the Alarm. prefix rule: these exact types are still accepted by
        /// CanExecute.
        /// </summary>
        private static readonly string[] AlarmChannelsWithoutComponents =
        {
            "de.selsatia.schema.channels.Alarm.ControlUnit",
            "de.selsatia.schema.channels.Alarm.SecurityArea",
        };

        /// <summary>
        /// With the lists above, "de.selsatia.schema.channels.Alarm.ControlUnit" is accepted, while
        /// any other "Alarm." type is rejected.
        /// </summary>
        public override bool CanExecute(XElement content)
        {
            var xmlInterpreter = this.CreateXmlInterpreter(content);
            var channelTypeUrn = xmlInterpreter.GetNodeValue("ChannelTypeUrn");
            // Rejects exact matches of the excluded list first. It then rejects any type that
            // starts with an excluded entry ending in a dot, unless the type is one of the alarm
            // types without components. Example: "...Alarm.SecurityArea" passes, "...Alarm.Zone"
            // fails by prefix, "...SwitchTime" fails by exact match, and "...TimerGroup" would
            // pass, because "...Timer" has no trailing dot and only matches exactly.
            return
                !ExcludedChannelUrns.Contains(channelTypeUrn)
                && !ExcludedChannelUrns.Any(cu => cu.EndsWith(".") && channelTypeUrn.StartsWith(cu) && !AlarmChannelsWithoutComponents.Contains(channelTypeUrn));
        }

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The placeholder information has empty strings and false flags; Parse is then given
            // the new model together with the item.
            var model = this.createChannelModel(syndicationItem.Id, new ChannelInformation(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, false));
            this.Parse(model, syndicationItem);
            return model;
        }

        /// <exception cref="System.InvalidOperationException">The model can not be null.</exception>
        public override XNode Serialize(IServiceObject model)
        {
            // Only IChannelModel instances can be serialized; anything else, including null,
            // throws.
            var channelModel = model as IChannelModel;
            if (channelModel == null)
            {
                throw new InvalidOperationException("The model can not be null.");
            }
            var xmlInterpreter = this.BeginSerialize(model);
            xmlInterpreter.SetNode("ChannelTypeUrn", channelModel.TypeUrn);
            xmlInterpreter.SetNode("FieldType", channelModel.FieldType);
            xmlInterpreter.SetNode("FieldHandlerName", channelModel.FieldHandlerName);
            // Booleans are written as XML booleans ("true"/"false") and the integers below with
            // the invariant culture, so the text does not depend on the current culture.
            xmlInterpreter.SetNode("Enabled", XmlConvert.ToString(channelModel.Enabled));
            xmlInterpreter.SetNode("Visible", XmlConvert.ToString(channelModel.Visible));
            xmlInterpreter.SetNode("SmartIndex", channelModel.SmartIndex);
            xmlInterpreter.SetNode("IconId", channelModel.IconId);
            this.SerializeDataPointValueList(xmlInterpreter, "InputDataPoints", channelModel.InputDataPoints);
            this.SerializeDataPointValueList(xmlInterpreter, "OutputDataPoints", channelModel.OutputDataPoints);
            xmlInterpreter.SetNode("UiSortIndex", channelModel.UiSortIndex.ToString(CultureInfo.InvariantCulture));
            xmlInterpreter.SetNode("Index", channelModel.Index.ToString(CultureInfo.InvariantCulture));
            xmlInterpreter.SetNode("ObjectId", channelModel.ObjectId.ToString(CultureInfo.InvariantCulture));
            // Dependencies are split into two nodes, which InternalParse passes back to the same
            // factory to rebuild them.
            xmlInterpreter.SetNode("DependencyParameter", this.parameterDependenciesFactory.GetParameter(channelModel.Dependencies));
            xmlInterpreter.SetNode("DependencyCondition", this.parameterDependenciesFactory.GetConditions(channelModel.Dependencies));
            // An absent or childless Configuration leaves the template's node as it is; when the
            // template has no Configuration node, the replacement is skipped.
            if (channelModel.Configuration != null && channelModel.Configuration.HasElements)
            {
                xmlInterpreter.GetNode("Configuration")
                        ?.ReplaceWith(channelModel.Configuration);
            }
            // The parameter parser produces the parameter-set nodes as one container, whose child
            // elements become the ParameterSets content, and the generic parameter nodes, which go
            // under Parameters.
            this.parameterModelsParser.Serialize(channelModel.ParameterSetsModel, channelModel.Parameters, out var parameterNodes, out var parametersCollectionNodes);
            xmlInterpreter.SetNodeElements("Parameters", parametersCollectionNodes);
            xmlInterpreter.SetNodeElements("ParameterSets", parameterNodes.Elements());
            // SlotId is written for any IChannelModel, but on parse it is read back only into
            // ChannelModel instances.
            xmlInterpreter.SetNode("SlotId", channelModel.SlotId);
            return xmlInterpreter.XmlFile;
        }

        /// <exception cref="System.InvalidOperationException">The channel model can not be null.</exception>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            var channelModel = model as IChannelModel;
            if (channelModel == null)
            {
                throw new InvalidOperationException("The channel model can not be null.");
            }
            // Nodes are read with the names Serialize writes, so a serialized channel parses back
            // into the same values.
            channelModel.TypeUrn = xmlInterpreter.GetNodeValue("ChannelTypeUrn");
            channelModel.FieldType = xmlInterpreter.GetNodeValue("FieldType");
            channelModel.FieldHandlerName = xmlInterpreter.GetNodeValue("FieldHandlerName");
            channelModel.Enabled = xmlInterpreter.GetCustomTypeValue<bool>("Enabled");
            channelModel.Visible = xmlInterpreter.GetCustomTypeValue<bool>("Visible");
            channelModel.SmartIndex = xmlInterpreter.GetNodeValue("SmartIndex");
            channelModel.IconId = xmlInterpreter.GetNodeValue("IconId");
            channelModel.UiSortIndex = xmlInterpreter.GetCustomTypeValue<int>("UiSortIndex");
            channelModel.Index = xmlInterpreter.GetCustomTypeValue<int>("Index");
            channelModel.ObjectId = xmlInterpreter.GetCustomTypeValue<int>("ObjectId");

            channelModel.Dependencies = parameterDependenciesFactory.Create(
                xmlInterpreter.GetNodeValue("DependencyParameter"), 
                xmlInterpreter.GetNodeValue("DependencyCondition"));

            // Input and output data points are merged into the model's existing collections rather
            // than replaced, so existing entries keep their identity.
            this.ParseDataPointValueList(xmlInterpreter, "InputDataPoints", channelModel.InputDataPoints);
            this.ParseDataPointValueList(xmlInterpreter, "OutputDataPoints", channelModel.OutputDataPoints);

            // A missing Configuration node keeps whatever configuration the model already had.
            var configNode = xmlInterpreter.GetNode("Configuration");
            if (configNode != null)
            {
                channelModel.Configuration = configNode;
            }

            this.parameterModelsParser.Update(channelModel.ParameterSetsModel, channelModel.Parameters, xmlInterpreter.GetNode("ParameterSets"),
                xmlInterpreter.GetNode("Parameters"));
                
            // ChannelModel's SlotId setter is internal, so the value is assigned only when the
            // model is that concrete class; other implementations keep their SlotId.
            if (channelModel is ChannelModel channelModelClass)
            {
                channelModelClass.SlotId = xmlInterpreter.GetNodeValue("SlotId");
            }
        }

        /// <summary>
        /// Makes the collection match the node's child elements by EntityId. Matching entries get
        /// the new Value and Urn, unmatched ones are added, and entries whose id is absent from the
        /// XML are removed. Example: list A, B and XML B, C leave B (updated) and C. Without the
        /// node the collection is left unchanged.
        /// </summary>
        private void ParseDataPointValueList(IXmlInterpreter xmlInterpreter, string nodeName, ICollection<IDataPointReferenceWithValue> dataPointValueList)
        {
            var dataPointValueListXml = xmlInterpreter.GetNode(nodeName);
            if (dataPointValueListXml != null)
            {
                // Missing attributes become null through the string casts.
                var configurationServiceDataPointReferenceWithValueCollection = dataPointValueListXml.Elements().Select(dataPointXml => new DataPointReferenceWithValue
                {
                    EntityId = (string) dataPointXml.Attribute("EntityId"),
                    Value = (string) dataPointXml.Attribute("Value"),
                    Urn = (string) dataPointXml.Attribute("Urn"),
                }).ToList();

                foreach (var dataPointReferenceWithValueFromService in configurationServiceDataPointReferenceWithValueCollection)
                {
                    // If the XML repeats an EntityId, the second occurrence finds the entry added
                    // for the first and overwrites its Value and Urn.
                    var dataPointReferenceWithValue = dataPointValueList.FirstOrDefault(dprwv => dprwv.EntityId == dataPointReferenceWithValueFromService.EntityId);
                    if (dataPointReferenceWithValue != null)
                    {
                        dataPointReferenceWithValue.Value = dataPointReferenceWithValueFromService.Value;
                        dataPointReferenceWithValue.Urn = dataPointReferenceWithValueFromService.Urn;
                    }
                    else 
                    {
                        dataPointValueList.Add(dataPointReferenceWithValueFromService);
                    }
                }
                
                // The ToList snapshot lets entries be removed without modifying the collection
                // while it is being enumerated.
                dataPointValueList.Where(tc => configurationServiceDataPointReferenceWithValueCollection.All(ttc => ttc.EntityId != tc.EntityId)).ToList().ForEach(tc => dataPointValueList.Remove(tc));
            }
        }

        /// <summary>
        /// Writes one DataPoint element per entry; a null collection leaves the node untouched.
        /// </summary>
        private void SerializeDataPointValueList(IXmlInterpreter xmlInterpreter, string nodeName, IEnumerable<IDataPointReferenceWithValue> dataPointValues)
        {
            if (dataPointValues != null)
            {
                IList<XElement> dataPointNodes = new List<XElement>();
                foreach (var dataPointValue in dataPointValues)
                {
                    // EntityId is always written and must not be null, since XAttribute rejects a
                    // null value.
                    var dataPointRoot = new XElement(XmlNamespace.Configuration + "DataPoint",
                        new XAttribute("EntityId", dataPointValue.EntityId));
                    // A null Value or Urn is omitted, and ParseDataPointValueList reads a missing
                    // attribute back as null, so nulls survive a round trip.
                    if (dataPointValue.Value != null)
                    {
                        dataPointRoot.Add(new XAttribute("Value", dataPointValue.Value));
                    }
                    if (dataPointValue.Urn != null)
                    {
                        dataPointRoot.Add(new XAttribute("Urn", dataPointValue.Urn));
                    }
                    dataPointNodes.Add(dataPointRoot);
                }
                xmlInterpreter.SetNodeElements(nodeName, dataPointNodes);
            }
        }

        #endregion
    }
}
