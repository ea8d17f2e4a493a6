/*
 * Converts channel entries from a syndication feed into channel models and writes channel models
 * back into configuration XML, working through the XmlInterpreter and template fetcher handed to
 * the base class. Create gets a blank model from the injected factory and then parses the item
 * into it; InternalParse reads each field from XmlInterpreter nodes, and Serialize writes the same
 * nodes back. CanExecute builds a model to decide whether this parser takes an item at all.
 */
namespace Selsatia.Sollemex.Core.Channels.DAL
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel.Syndication;
    using System.Xml.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
    using Selsatia.Sollemex.ConfigurationServiceClient.Model;
    using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
    using Selsatia.Sollemex.Core.Channels.Interfaces;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;

    public class ChannelModelParser : EntityParserBase, IEntityParser
    {
        #region Fields

        /// <summary>
        /// Factory for new channel models, so the concrete model type is decided by whoever
        /// constructs this parser.
        /// </summary>
        private readonly Func<IIdObject, IChannelInformation, IChannelModel> createChannelModel;

        #endregion Fields

        #region Constructors and Destructors

        public ChannelModelParser(
            XmlInterpreterFallbackDecorator xmlInterpreter,
            ITemplateFetcher xmlGenerator,
            Func<IIdObject, IChannelInformation, IChannelModel> createChannelModel)
            : base(xmlInterpreter, xmlGenerator)
        {
            this.createChannelModel = createChannelModel;
        }

        #endregion Constructors and Destructors

        #region Properties

        protected override EntityType Category
        {
            get
            {
                return EntityType.Channel;
            }
        }

        #endregion Properties

        #region Public Methods and Operators

        public override bool CanExecute(SyndicationItem syndicationItem)
        {
            // The whole item is parsed only to read its type URN, so each check costs a full
            // Create.
            var channelModel = this.Create(syndicationItem) as IChannelModel;
            // Items whose channel type is one of the six listed alarm URNs are refused even though
            // they parse, as are items that do not yield an IChannelModel.
            return channelModel != null
                   && !channelModel.TypeUrn.Equals("de.selsatia.schema.channels.Alarm.Input")
                   && !channelModel.TypeUrn.Equals("de.selsatia.schema.channels.Alarm.Output")
                   && !channelModel.TypeUrn.Equals("de.selsatia.schema.channels.Alarm.Wireless.MotionDetector")
                   && !channelModel.TypeUrn.Equals("de.selsatia.schema.channels.Alarm.Wireless.MotionDetectorCam")
                   && !channelModel.TypeUrn.Equals("de.selsatia.schema.channels.Alarm.Wireless.GlassBreakDetector")
                   && !channelModel.TypeUrn.Equals("de.selsatia.schema.channels.Alarm.Wireless.DoorWindowContact");
        }

        public override IServiceObject Create(SyndicationItem syndicationItem)
        {
            // The model starts with an empty name, logical name and type URN, and with Enabled and
            // Visible true from ChannelInformation's defaults, before Parse reads the item into
            // it.
            var channelModel = this.createChannelModel(syndicationItem.CreateIdObject(), new ChannelInformation(string.Empty, string.Empty, string.Empty));
            this.Parse(channelModel, syndicationItem);
            return channelModel;
        }

        public override XElement Serialize(IServiceObject model)
        {
            var channelModel = model as IChannelModel;
            if (channelModel == null)
            {
                throw new InvalidOperationException("The model can not be null.");
            }

            // Base serialization runs first; the node writes below then go into the XmlInterpreter
            // document that this method returns.
            base.Serialize(model);
            this.XmlInterpreter.SetNode("LogicalName", channelModel.LogicalName);
            this.XmlInterpreter.SetNode("ChannelTypeUrn", channelModel.TypeUrn);
            // Booleans are written as lowercase true or false, the form xs:boolean accepts,
            // whereas .NET's ToString gives True or False.
            this.XmlInterpreter.SetNode("Enabled", channelModel.Enabled.ToString().ToLowerInvariant());
            this.XmlInterpreter.SetNode("Visible", channelModel.Visible.ToString().ToLowerInvariant());
            this.SerializeDataPointValueList("InputDataPoints", channelModel.InputDataPoints);
            this.SerializeDataPointValueList("OutputDataPoints", channelModel.OutputDataPoints);
            // UISortIndex falls back to EntityName when unset, so a model with no sort index gets
            // its entity name written here.
            this.XmlInterpreter.SetNode("UISortIndex", channelModel.UISortIndex);
            // Configuration is copied only into an existing Configuration node; if the document
            // has no such node, the model's configuration is not written.
            if (channelModel.Configuration != null)
            {
                var configNode = this.XmlInterpreter.GetNode("Configuration");
                if (configNode != null)
                {
                    configNode.ReplaceAll(channelModel.Configuration.Attributes(), channelModel.Configuration.Nodes());
                }
            }

            return this.XmlInterpreter.XmlFile;
        }

        #endregion Public Methods and Operators

        #region Methods

        /// <summary>
        /// Reads every channel field from the current XML; a model that is not an IChannelModel is
        /// rejected before anything is changed.
        /// </summary>
        protected override void InternalParse(IServiceObject model)
        {
            var channelModel = model as IChannelModel;
            if (channelModel == null)
            {
                throw new InvalidOperationException("The channel model can not be null.");
            }

            channelModel.EntityName = this.XmlInterpreter.GetNodeValue("EntityName");
            channelModel.LogicalName = this.XmlInterpreter.GetNodeValue("LogicalName");
            channelModel.TypeUrn = this.XmlInterpreter.GetNodeValue("ChannelTypeUrn");
            channelModel.Enabled = this.XmlInterpreter.GetCustomTypeValue<bool>("Enabled");
            channelModel.Visible = this.XmlInterpreter.GetCustomTypeValue<bool>("Visible");
            channelModel.UISortIndex = this.XmlInterpreter.GetNodeValue("UISortIndex");
            this.ParseDataPointValueList("InputDataPoints", channelModel.InputDataPoints);
            this.ParseDataPointValueList("OutputDataPoints", channelModel.OutputDataPoints);
            var configurationNode = this.XmlInterpreter.GetNode("Configuration");
            // A missing Configuration node leaves the model's existing Configuration in place
            // instead of clearing it.
            if (configurationNode != null)
            {
                channelModel.Configuration = configurationNode;
            }
        }

        /// <summary>
        /// Raises change notifications for EntityName, Visible, Enabled and ParameterSet only;
        /// other parsed values such as LogicalName and TypeUrn get none here.
        /// </summary>
        protected override void UpdateProperties(IServiceObject model)
        {
            var channelModel = model as IChannelModel;

            channelModel.NotifyProperty(() => channelModel.EntityName);
            channelModel.NotifyProperty(() => channelModel.Visible);
            channelModel.NotifyProperty(() => channelModel.Enabled);
            channelModel.NotifyProperty(() => channelModel.ParameterSet);
        }

        /// <summary>
        /// Replaces the list's contents with one DataPointValue per child element of the named
        /// node; if the node is absent, the list is left empty.
        /// </summary>
        private void ParseDataPointValueList(string nodeName, IList<DataPointValue> dataPointValueList)
        {
            if (dataPointValueList != null)
            {
                dataPointValueList.Clear();
            }

            var parentNode = this.XmlInterpreter.GetNode(nodeName);
            if (parentNode != null)
            {
                foreach (var dataPointElement in parentNode.Elements())
                {
                    // A missing Id or Value attribute becomes null, since the explicit string
                    // conversion of a null XAttribute yields null.
                    dataPointValueList.Add(
                        new DataPointValue()
                            {
                                Id = (string)dataPointElement.Attribute("Id"),
                                Value = (string)dataPointElement.Attribute("Value")
                            });
                }
            }
        }

        /// <summary>
        /// Rebuilds the named node's children from the list; a null list leaves the node as it was,
        /// while RemoveAll below also drops the node's attributes.
        /// </summary>
        private void SerializeDataPointValueList(string nodeName, IEnumerable<DataPointValue> dataPointValues)
        {
            if (dataPointValues != null)
            {
                var parentNode = this.XmlInterpreter.GetNode(nodeName);
                parentNode.RemoveAll();
                foreach (var dataPointValue in dataPointValues)
                {
                    var dataPointElement = new XElement(XmlNamespace.Configuration + "DataPoint", new XAttribute("Id", dataPointValue.Id));
                    // Value is written only when non-null, so a DataPoint parsed without a Value
                    // attribute is written back without one.
                    if (dataPointValue.Value != null)
                    {
                        dataPointElement.Add(new XAttribute("Value", dataPointValue.Value));
                    }

                    parentNode.Add(dataPointElement);
                }
            }
        }

        #endregion Methods
    }
}
