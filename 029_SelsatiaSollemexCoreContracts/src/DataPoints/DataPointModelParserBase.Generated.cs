/*
 * Maps data point models to and from their XML form. Create asks the subclass for an empty model
 * through CreateSpecific, has the base Parse produce an interpreter over the item's XML, then runs
 * ParseSpecific. InternalParse reads each node into the model, converts Value, LastValue, Min and
 * Max through the model's Converter, and reconciles the listener group address list in place.
 * Serialize writes the same node names back, so renaming a node on one side means renaming it on
 * the other. Subclasses add their own nodes through ParseSpecific and SerializeSpecific.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Universal.Infrastructure;
using log4net;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{

    /// <summary>
    /// Parses the datapoint model object with inheritance support.
    /// </summary>
    public abstract class DataPointModelParserBase : EntityParserBase
    {
        /// <summary>
        /// Shared by every subclass; used here only to warn when a value node can't be converted.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DataPointModelParserBase));

        /// <summary>
        /// Initializes the <see cref="DataPointModelParserBase"/> class.
        /// </summary>
        /// <param name="xmlInterpreterCreator">The XML interpreter creator.</param>
        /// <param name="templateFetcher">The template fetcher.</param>
        protected DataPointModelParserBase(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
            : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        /// <summary>
        /// Creates the specific specialized datapoint model object.
        /// </summary>
        protected abstract IDataPointModel CreateSpecific(IIdObject idObject);

        /// <summary>
        /// Creates the specified entity based on the syndication item.
        /// </summary>
        /// <param name="syndicationItem">The syndication item.</param>
        /// <returns>
        /// The entity itself.
        /// </returns>
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The subclass picks the concrete model type and gives it the syndication item's id
            // before any XML is read.
            IDataPointModel dataPointModel = this.CreateSpecific(syndicationItem.Id);

            // The base Parse returns the interpreter over the item's XML, which ParseSpecific
            // reads next.
            IXmlInterpreter xmlInterpreter = this.Parse(dataPointModel, syndicationItem);
            // InternalParse also ends with a call to ParseSpecific, so an override is reached from
            // both places.
            this.ParseSpecific(xmlInterpreter, dataPointModel);

            return dataPointModel;
        }

        /// <summary>
        /// Serializes the entity's implementation.
        /// </summary>
        /// <param name="model">The model object.</param>
        /// <returns>
        /// The parsed model object.
        /// </returns>
        public override XNode Serialize(IServiceObject model)
        {
            // BeginSerialize from the base class sets up the interpreter and its XML document.
            IXmlInterpreter xmlInterpreter = this.BeginSerialize(model);

            // Only IDataPointInfo models get the data point nodes and the SerializeSpecific call;
            // for any other model the XML from BeginSerialize is returned as is.
            if (model is IDataPointInfo dataPointInfo)
            {
                // DataPointInfo
                xmlInterpreter.SetNode("Enabled", XmlConvert.ToString(dataPointInfo.Enabled));
                xmlInterpreter.SetNode("Visible", XmlConvert.ToString(dataPointInfo.Visible));
                xmlInterpreter.SetNode("ValueTypeUrn", dataPointInfo.ValueTypeUrn);
                // The element is ValueSubTypeUrn with a capital T while the property is
                // ValueSubtypeUrn; InternalParse reads the same element name.
                xmlInterpreter.SetNode("ValueSubTypeUrn", dataPointInfo.ValueSubtypeUrn);

                // The model's Urn goes into the DataPointTypeUrn element, which InternalParse
                // reads back into Urn.
                xmlInterpreter.SetNode("DataPointTypeUrn", dataPointInfo.Urn);
                // XmlConvert writes bool as lowercase true or false and numbers in XML form,
                // independent of the current culture.
                xmlInterpreter.SetNode("ReadOperation", XmlConvert.ToString(dataPointInfo.OperationFlags.Read));
                xmlInterpreter.SetNode("WriteOperation", XmlConvert.ToString(dataPointInfo.OperationFlags.Write));
                xmlInterpreter.SetNode("EventOperation", XmlConvert.ToString(dataPointInfo.OperationFlags.Event));
                xmlInterpreter.SetNode("EventAlways", XmlConvert.ToString(dataPointInfo.EventAlways));
                xmlInterpreter.SetNode("CacheTimeout", XmlConvert.ToString(dataPointInfo.CacheTimeout));
                xmlInterpreter.SetNode("PollingInterval", XmlConvert.ToString(dataPointInfo.PollingInterval));
                // Value, LastValue, DefaultValue and SaveValue are passed unformatted to
                // SetGenericNode, unlike the XmlConvert strings around them.
                xmlInterpreter.SetGenericNode("Value", dataPointInfo.Value);
                xmlInterpreter.SetGenericNode("LastValue", dataPointInfo.LastValue);
                xmlInterpreter.SetGenericNode("DefaultValue", dataPointInfo.DefaultValue);
                xmlInterpreter.SetNode("DefaultValueInit", dataPointInfo.DefaultValueInit);
                // When a Converter is set and returns non-null, its result for Min under invariant
                // culture is written; a null Converter or a null result falls back to the raw Min.
                // Max on the next line works the same way.
                xmlInterpreter.SetGenericNode("Min", dataPointInfo.Converter?.Invoke(dataPointInfo.Min, CultureInfo.InvariantCulture) ?? dataPointInfo.Min);
                xmlInterpreter.SetGenericNode("Max", dataPointInfo.Converter?.Invoke(dataPointInfo.Max, CultureInfo.InvariantCulture) ?? dataPointInfo.Max);
                xmlInterpreter.SetNode("Unit", dataPointInfo.Unit);
                xmlInterpreter.SetNode("Resolution", dataPointInfo.Resolution);
                xmlInterpreter.SetNode("Format", dataPointInfo.Format);
                xmlInterpreter.SetNode("MaxLen", XmlConvert.ToString(dataPointInfo.MaxLen));
                xmlInterpreter.SetNode("SizeInBit", XmlConvert.ToString(dataPointInfo.SizeInBit));
                xmlInterpreter.SetGenericNode("SaveValue", dataPointInfo.SaveValue);
                // Group addresses are written as numbers through XmlConvert; InternalParse reads
                // them back as ushort.
                xmlInterpreter.SetNode("ReadGroupAddress", XmlConvert.ToString(dataPointInfo.ReadGroupAddress));
                xmlInterpreter.SetNode("WriteGroupAddress", XmlConvert.ToString(dataPointInfo.WriteGroupAddress));
                xmlInterpreter.SetNode("DataTypeKnxString", dataPointInfo.DataTypeKnxString);
                xmlInterpreter.SetNode("DataTypeKnx", dataPointInfo.DataTypeKnx);

                // Each listener address becomes one GroupAddress child element in the
                // configuration namespace; values 10 and 257 give two children holding "10" and
                // "257".
                xmlInterpreter.SetNodeElements("ListenerGroupAddresses", dataPointInfo.ListenerGroupAddressCollection.Select(i => new XElement(XmlNamespace.Configuration + "GroupAddress", XmlConvert.ToString(i.Value))));

                // Subclass nodes are written last, after every common node.
                this.SerializeSpecific(xmlInterpreter, dataPointInfo);
            }

            return xmlInterpreter.XmlFile;
        }

        /// <summary>
        /// Serializes the specific collection.
        /// </summary>
        /// <param name="xmlInterpreter">The XML interpreter.</param>
        /// <param name="dataPointInfo">The data point info.</param>
        protected virtual void SerializeSpecific(IXmlInterpreter xmlInterpreter, IDataPointInfo dataPointInfo)
        {
        }

        /// <summary>
        /// Updates the properties.
        /// </summary>
        /// <param name="model">The model.</param>
        protected override void UpdateProperties(IServiceObject model)
        {
            base.UpdateProperties(model);
        }

        /// <summary>
        /// Parses the inherited and specific stuff.
        /// </summary>
        /// <param name="xmlInterpreter">The XML interpreter.</param>
        /// <param name="model">The model.</param>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            // A model that isn't an IDataPointModel throws InvalidCastException here, before
            // anything is read.
            IDataPointModel dataPointModel = (IDataPointModel) model;

            dataPointModel.Enabled = xmlInterpreter.GetCustomTypeValue<bool>("Enabled");
            dataPointModel.Visible = xmlInterpreter.GetCustomTypeValue<bool>("Visible");
            dataPointModel.ValueTypeUrn = xmlInterpreter.GetNodeValue("ValueTypeUrn");
            dataPointModel.ValueSubtypeUrn = xmlInterpreter.GetNodeValue("ValueSubTypeUrn");

            dataPointModel.Urn = xmlInterpreter.GetNodeValue("DataPointTypeUrn");

            dataPointModel.OperationFlags.Event = xmlInterpreter.GetCustomTypeValue<bool>("EventOperation");
            dataPointModel.OperationFlags.Read = xmlInterpreter.GetCustomTypeValue<bool>("ReadOperation");
            dataPointModel.OperationFlags.Write = xmlInterpreter.GetCustomTypeValue<bool>("WriteOperation");

            dataPointModel.EventAlways = xmlInterpreter.GetCustomTypeValue<bool>("EventAlways");

            dataPointModel.CacheTimeout = xmlInterpreter.GetCustomTypeValue<int>("CacheTimeout");
            dataPointModel.PollingInterval = xmlInterpreter.GetCustomTypeValue<int>("PollingInterval");
            // Value, LastValue, Min and Max are each converted from node text by the model's
            // Converter under invariant culture, as Serialize uses for Min and Max. Only
            // FormatException and OverflowException are caught; they set the property to null and
            // log a warning. Any other exception, including one from calling a null Converter,
            // ends the parse.
            try
            {
                dataPointModel.Value = dataPointModel.Converter(xmlInterpreter.GetNodeValue("Value"), CultureInfo.InvariantCulture);
            }
            catch (FormatException ex)
            {
                dataPointModel.Value = null;
                Log.Warn("Value of datapoint could not be parsed", ex);
            }
            catch (OverflowException ex)
            {
                dataPointModel.Value = null;
                Log.Warn("Value of datapoint could not be parsed", ex);
            }

            try
            {
                dataPointModel.LastValue = dataPointModel.Converter(xmlInterpreter.GetNodeValue("LastValue"), CultureInfo.InvariantCulture);
            }
            catch (FormatException ex)
            {
                dataPointModel.LastValue = null;
                Log.Warn("Value of datapoint could not be parsed", ex);
            }
            catch (OverflowException ex)
            {
                dataPointModel.LastValue = null;
                Log.Warn("Value of datapoint could not be parsed", ex);
            }

            // DefaultValue keeps the raw node text and does not go through the Converter, unlike
            // Value.
            try
            {
                dataPointModel.DefaultValue = xmlInterpreter.GetNodeValue("DefaultValue");
            }
            catch (FormatException ex)
            {
                dataPointModel.DefaultValue = null;
                Log.Warn("Value of datapoint could not be parsed", ex);
            }
            catch (OverflowException ex)
            {
                dataPointModel.DefaultValue = null;
                Log.Warn("Value of datapoint could not be parsed", ex);
            }

            // DefaultValueInit is likewise kept as raw text.
            dataPointModel.DefaultValueInit = xmlInterpreter.GetNodeValue("DefaultValueInit");

            try
            {
                dataPointModel.Min = dataPointModel.Converter(xmlInterpreter.GetNodeValue("Min"), CultureInfo.InvariantCulture);
            }
            catch (FormatException ex)
            {
                dataPointModel.Min = null;
                Log.Warn("Value of datapoint could not be parsed", ex);
            }
            catch (OverflowException ex)
            {
                dataPointModel.Min = null;
                Log.Warn("Value of datapoint could not be parsed", ex);
            }

            try
            {
                dataPointModel.Max = dataPointModel.Converter(xmlInterpreter.GetNodeValue("Max"), CultureInfo.InvariantCulture);
            }
            catch (FormatException ex)
            {
                dataPointModel.Max = null;
                Log.Warn("Value of datapoint could not be parsed", ex);
            }
            catch (OverflowException ex)
            {
                dataPointModel.Max = null;
                Log.Warn("Value of datapoint could not be parsed", ex);
            }

            dataPointModel.Unit = xmlInterpreter.GetNodeValue("Unit");
            dataPointModel.Resolution = xmlInterpreter.GetNodeValue("Resolution");
            dataPointModel.Format = xmlInterpreter.GetNodeValue("Format");
            dataPointModel.MaxLen = xmlInterpreter.GetCustomTypeValue<int>("MaxLen");
            dataPointModel.SizeInBit = xmlInterpreter.GetCustomTypeValue<int>("SizeInBit");
            dataPointModel.SaveValue = xmlInterpreter.GetCustomTypeValue<bool>("SaveValue");
            dataPointModel.ReadGroupAddress = xmlInterpreter.GetCustomTypeValue<ushort>("ReadGroupAddress");
            dataPointModel.WriteGroupAddress = xmlInterpreter.GetCustomTypeValue<ushort>("WriteGroupAddress");
            dataPointModel.DataTypeKnxString = xmlInterpreter.GetNodeValue("DataTypeKnxString");
            dataPointModel.DataTypeKnx = xmlInterpreter.GetNodeValue("DataTypeKnx");

            // Materialized to a list because it is counted in RemoveGroupAddress and indexed in
            // ReplaceAndAddGroupAddresses.
            IList<string> groupAddressValues = xmlInterpreter.GetNodeValueCollectionOfParent("ListenerGroupAddresses", "GroupAddress")
                .ToList();

            // Order matters: trimming first leaves the collection no longer than the parsed list,
            // so the next step only overwrites or appends. Existing GroupAddress objects are
            // updated rather than recreated.
            RemoveGroupAddress(dataPointModel, groupAddressValues);
            ReplaceAndAddGroupAddresses(groupAddressValues, dataPointModel);

            // Subclass fields are read last, after every common field is set on the model.
            this.ParseSpecific(xmlInterpreter, dataPointModel);
        }

        /// <summary>
        /// Trims the collection from its end until it holds no more entries than the parsed list.
        /// With 4 existing and 2 parsed, remainingCount is 2 and the last two are removed; with 1
        /// existing and 3 parsed it is -2 and nothing is removed.
        /// </summary>
        private static void RemoveGroupAddress(IDataPointModel dataPointModel, IEnumerable<string> groupAddressValues)
        {
            int remainingCount = dataPointModel.ListenerGroupAddressCollection.Count - groupAddressValues.Count();

            // Remove all except the remaining count
            for (int i = remainingCount; i > 0; i--)
            {
                GroupAddress removeItem = dataPointModel.ListenerGroupAddressCollection.Last();
                dataPointModel.ListenerGroupAddressCollection.Remove(removeItem);
            }
        }

        /// <summary>
        /// Walks the parsed values by index: positions that already exist get their Value
        /// overwritten, later ones are appended as new GroupAddress objects. Existing [1] and
        /// parsed "5","6","7" give [5,6,7], keeping the first object. XmlConvert.ToUInt16 throws
        /// FormatException or OverflowException on text that isn't a number from 0 to 65535;
        /// neither is caught here, and entries handled before the failure stay changed.
        /// </summary>
        private static void ReplaceAndAddGroupAddresses(IList<string> groupAddressValues, IDataPointModel dataPointModel)
        {
            for (int i = 0; i < groupAddressValues.Count; i++)
            {
                if (i < dataPointModel.ListenerGroupAddressCollection.Count)
                {
                    dataPointModel.ListenerGroupAddressCollection.ElementAt(i).Value = XmlConvert.ToUInt16(groupAddressValues.ElementAt(i));
                }
                else
                {
                    dataPointModel.ListenerGroupAddressCollection.Add(new GroupAddress { Value = XmlConvert.ToUInt16(groupAddressValues.ElementAt(i)) });
                }
            }
        }

        /// <summary>
        /// Parses the specific.
        /// </summary>
        /// <param name="xmlInterpreter">The XML interpreter.</param>
        /// <param name="dataPointModel">The datapoint model.</param>
        protected virtual void ParseSpecific(IXmlInterpreter xmlInterpreter, IDataPointModel dataPointModel)
        {
        }
    }
}
