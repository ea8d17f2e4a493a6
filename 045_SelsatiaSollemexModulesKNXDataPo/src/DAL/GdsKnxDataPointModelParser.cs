/*
 * Maps GdsKnxDataPointModel entities to and from the XML of Atom feed items. Create loads the item
 * into the inherited XmlInterpreter and reads each node by name. It parses flags, numbers and
 * addresses leniently, so missing or bad text becomes false or 0, then builds the model and hands
 * it to the base Parse. Serialize fills a fresh GdsKnxDataPoint template through the same
 * interpreter, using the node names Create reads, so names, flags, numbers and addresses written
 * by one are read back by the other. Both methods work through that one interpreter, which holds
 * one document at a time, so calls on one instance must not overlap.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.DataPoints;
using Selsatia.Sollemex.Modules.KNXDataPoint.Model;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.ServiceModel.Syndication;
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.DAL
{
    /// <summary>
    /// Parser for the <see cref="GdsKnxDataPointModel"/> entities.
    /// </summary>
    public class GdsKnxDataPointModelParser : EntityParser, IEntityParser
    {
        /// <summary>
        /// Used as the XML node name for the range in both Create and Serialize, which keeps the
        /// two directions in step.
        /// </summary>
        public const string Range = "Range";
        public const string DataPointName = "DataPointName";
        /// <summary>
        /// Supplies the empty XML template that Serialize fills.
        /// </summary>
        private readonly ITemplateFetcher xmlGenerator;

        /// <summary>
        /// Initializes a new instance of the <see cref="GdsKnxDataPointModelParser" /> class.
        /// </summary>
        /// <param name="xmlInterpreter">The XML parser.</param>
        /// <param name="xmlGenerator">The XML template generator.</param>
        public GdsKnxDataPointModelParser(IXmlInterpreter xmlInterpreter, ITemplateFetcher xmlGenerator)
            : base(xmlInterpreter)
        {
            this.xmlGenerator = xmlGenerator;
        }

        /// <summary>
        /// Creates a model instance from Atom feed item.
        /// </summary>
        /// <param name="syndicationItem">Atom feed item object.</param>
        /// <returns>A new model instance</returns>
        public IServiceObject Create(SyndicationItem syndicationItem)
        {
            IdObject id = syndicationItem.CreateIdObject();

            // Must come before any GetNodeValue call, because it points the shared interpreter at
            // this item's content and replaces whatever document it held.
            base.InitXmlInterpreter(syndicationItem);

            string entityName = base.XmlInterpreter.GetNodeValue("EntityName");

            string logicalName = base.XmlInterpreter.GetNodeValue("LogicalName");

            string valueType = base.XmlInterpreter.GetNodeValue("ValueType");

            string valueSubType = base.XmlInterpreter.GetNodeValue("ValueSubType");

            bool operationRead;
            // TryParse leaves false when the node is missing or its text is not a boolean.
            // Matching ignores case, so the "true" that XmlConvert writes in Serialize reads back
            // as true.
            bool.TryParse(base.XmlInterpreter.GetNodeValue("ReadOperation"), out operationRead);

            bool operationWrite;
            bool.TryParse(base.XmlInterpreter.GetNodeValue("WriteOperation"), out operationWrite);

            bool operationEvent;
            bool.TryParse(base.XmlInterpreter.GetNodeValue("EventOperation"), out operationEvent);

            var operationFlags = new OperationFlags(operationRead, operationWrite, operationEvent);

            // The EntityName text becomes the data point name; Serialize writes DataPointName back
            // to EntityName.
            var model = new GdsKnxDataPointModel(id, entityName, logicalName, valueType, valueSubType, operationFlags);
            model.Range = base.XmlInterpreter.GetNodeValue(Range); ;

            // Value, LastValue and DefaultValue come back as strings even though the model types
            // them as object.
            model.Value = base.XmlInterpreter.GetNodeValue("Value");
            model.LastValue = base.XmlInterpreter.GetNodeValue("LastValue");
            model.DefaultValue = base.XmlInterpreter.GetNodeValue("DefaultValue");

            bool eventAlways;
            bool.TryParse(base.XmlInterpreter.GetNodeValue("EventAlways"), out eventAlways);
            model.EventAlways = eventAlways;

            int cacheTimeout;
            // A missing, non-numeric or out-of-range value yields 0, the same default the
            // constructor sets.
            int.TryParse(base.XmlInterpreter.GetNodeValue("CacheTimeout"), out cacheTimeout);
            model.CacheTimeout = cacheTimeout;

            int pollingInterval;
            int.TryParse(base.XmlInterpreter.GetNodeValue("PollingInterval"), out pollingInterval);
            model.PollingInterval = pollingInterval;

            ushort readGroupAddress;
            // Group addresses must fit in 0..65535. For example, "70000" or "-1" fails and leaves
            // 0, as does an empty node.
            ushort.TryParse(base.XmlInterpreter.GetNodeValue("ReadGroupAddress"), out readGroupAddress);
            model.ReadGroupAddress = readGroupAddress;

            ushort writeGroupAddress;
            ushort.TryParse(base.XmlInterpreter.GetNodeValue("WriteGroupAddress"), out writeGroupAddress);
            model.WriteGroupAddress = writeGroupAddress;

            // Hands the fully populated model and the source item to the EntityParser base for its
            // shared handling.
            base.Parse(model, syndicationItem);
            return model;
        }

        /// <summary>
        /// Serializes an instance of a model into an XML element.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>
        /// An XML element to be inserted into a document.
        /// </returns>
        public XElement Serialize(IServiceObject model)
        {
            // model must be a GdsKnxDataPointModel, because the as-cast gives null otherwise and
            // the SetNode calls below read its members directly.
            GdsKnxDataPointModel dataPointModel = model as GdsKnxDataPointModel;
            XElement xml = this.xmlGenerator.GetTemplate(EntityType.GdsKnxDataPoint, TemplateRepresentation.Default);

            // Replaces the interpreter's document with the template, so every node set below lands
            // in this new element, and that element is what gets returned.
            base.XmlInterpreter.XmlFile = xml;
            // Only the id string is written; Create rebuilds the IdObject from the feed item
            // instead.
            base.XmlInterpreter.SetNode("EntityId", dataPointModel.Id.Id);
            base.XmlInterpreter.SetNode("EntityName", dataPointModel.DataPointName);
            base.XmlInterpreter.SetNode("LogicalName", dataPointModel.LogicalName);
            base.XmlInterpreter.SetNode("ValueType", dataPointModel.ValueTypeUrn);
            base.XmlInterpreter.SetNode("ValueSubType", dataPointModel.ValueSubTypeUrn);
            // XmlConvert writes lowercase "true" or "false", which bool.TryParse in Create
            // accepts.
            base.XmlInterpreter.SetNode("ReadOperation", XmlConvert.ToString(dataPointModel.OperationFlags.Read));
            base.XmlInterpreter.SetNode("WriteOperation", XmlConvert.ToString(dataPointModel.OperationFlags.Write));
            base.XmlInterpreter.SetNode("EventOperation", XmlConvert.ToString(dataPointModel.OperationFlags.Event));
            base.XmlInterpreter.SetNode(GdsKnxDataPointModelParser.Range, dataPointModel.Range);
            // These three values are objects, so they go through SetGenericNode rather than
            // SetNode.
            base.XmlInterpreter.SetGenericNode("Value", dataPointModel.Value);
            base.XmlInterpreter.SetGenericNode("LastValue", dataPointModel.LastValue);
            base.XmlInterpreter.SetGenericNode("DefaultValue", dataPointModel.DefaultValue);
            base.XmlInterpreter.SetNode("EventAlways", XmlConvert.ToString(dataPointModel.EventAlways));
            base.XmlInterpreter.SetNode("CacheTimeout", XmlConvert.ToString(dataPointModel.CacheTimeout));
            base.XmlInterpreter.SetNode("PollingInterval", XmlConvert.ToString(dataPointModel.PollingInterval));
            // XmlConvert writes the ushort as plain digits, for example 2309 as "2309", which
            // ushort.TryParse in Create reads back unchanged.
            base.XmlInterpreter.SetNode("ReadGroupAddress", XmlConvert.ToString(dataPointModel.ReadGroupAddress));
            base.XmlInterpreter.SetNode("WriteGroupAddress", XmlConvert.ToString(dataPointModel.WriteGroupAddress));

            return base.XmlInterpreter.XmlFile;
        }

        /// <summary>
        /// EntityParser hook that copies the EntityName node into DataPointName, the same text
        /// Create already passes to the constructor.
        /// </summary>
        protected override void InternalParse(IServiceObject model)
        {
            ((GdsKnxDataPointModel)model).DataPointName = base.XmlInterpreter.GetNodeValue("EntityName");
        }

        protected override void UpdateProperties(IServiceObject serviceObject)
        {
            var model = serviceObject as GdsKnxDataPointModel;
            // Reports DataPointName through NotifyProperty, matching the one property
            // InternalParse sets.
            model.NotifyProperty(() => model.DataPointName);
        }
    }
}
