/*
 * Builds data point models from syndication feed items and turns models back into XML. Create asks
 * a subclass for an empty model through CreateSpecific, fills it through the inherited Parse, then
 * lets ParseSpecific add subtype data. InternalParse reads the nodes shared by every data point
 * into the model. Serialize hands the model to the injected serializer and returns the XML it
 * produced. UpdateProperties raises change notifications for the same common fields, then for
 * subtype fields through NotifySpecific.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Model;
using System;
using System.Globalization;
using System.ServiceModel.Syndication;
using System.Xml.Linq;
using log4net;

namespace Selsatia.Sollemex.Core.DataPoints.DAL
{
    /// <summary>
    /// Subclasses supply the concrete model type and may extend parsing and notification through
    /// the virtual hooks; the common nodes are handled here.
    /// </summary>
    public abstract class DataPointModelParserBase : EntityParserBase, IEntityParser
    {
        /// <summary>
        /// Used only by Serialize; the XML this parser returns is whatever this serializer builds.
        /// </summary>
        private readonly IDataPointSerializer dataPointSerializer;
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DataPointModelParserBase));

        /// <summary>
        /// Must return an empty model of the concrete data point type for the given id. That
        /// model's Converter is later used to read Value, LastValue, Min and Max.
        /// </summary>
        protected abstract IDataPointModel CreateSpecific(IdObject idObject);

        protected DataPointModelParserBase(XmlInterpreterFallbackDecorator xmlInterpreter, IDataPointSerializer dataPointSerializer)
            : base(xmlInterpreter, null)
        {
            this.dataPointSerializer = dataPointSerializer;
        }

        public override IServiceObject Create(SyndicationItem syndicationItem)
        {
            // The id from the feed item is fixed when the model is created, before any other field
            // is read.
            var dataPointModel = this.CreateSpecific(syndicationItem.CreateIdObject());
            this.Parse(dataPointModel, syndicationItem);
            // Runs after the common parse, so subclass code can rely on the shared fields already
            // being set.
            this.ParseSpecific(dataPointModel);
                
            return dataPointModel;
        }

        public override XElement Serialize(IServiceObject model)
        {
            // If the model does not implement IDataPointInfo, the as cast passes null to the
            // serializer.
            var interpreter = dataPointSerializer.Serialize(model as IDataPointInfo);
            return interpreter.XmlFile;
        }

        protected override void UpdateProperties(IServiceObject model)
        {
            // This is a direct cast, so a model that is not an IDataPointModel throws
            // InvalidCastException here.
            var dataPoint = (IDataPointModel)model;
            // Common notifications are raised before subtype ones.
            this.NotifyCommon(dataPoint);
            this.NotifySpecific(dataPoint);
        }

        protected override void InternalParse(IServiceObject model)
        {
            var dataPointModel = (IDataPointModel)model;

            dataPointModel.EntityName = XmlInterpreter.GetNodeValue("EntityName");
            dataPointModel.Enabled = XmlInterpreter.GetCustomTypeValue<bool>("Enabled");
            dataPointModel.Visible = XmlInterpreter.GetCustomTypeValue<bool>("Visible");

            dataPointModel.LogicalName = XmlInterpreter.GetNodeValue("LogicalName");
            dataPointModel.ValueTypeUrn = XmlInterpreter.GetNodeValue("ValueTypeUrn");
            dataPointModel.ValueSubTypeUrn = XmlInterpreter.GetNodeValue("ValueSubTypeUrn");
            dataPointModel.DataPointTypeUrn = XmlInterpreter.GetNodeValue("DataPointTypeUrn");

            // The three operation nodes are combined into one OperationFlags value in read, write,
            // event order. The serializer writes them back as three separate nodes.
            var operationFlags = new OperationFlags(
                XmlInterpreter.GetCustomTypeValue<bool>("ReadOperation"),
                XmlInterpreter.GetCustomTypeValue<bool>("WriteOperation"),
                XmlInterpreter.GetCustomTypeValue<bool>("EventOperation"));

            dataPointModel.OperationFlags = operationFlags;

            dataPointModel.EventAlways = XmlInterpreter.GetCustomTypeValue<bool>("EventAlways");
            dataPointModel.CacheTimeout = XmlInterpreter.GetCustomTypeValue<int>("CacheTimeout");
            dataPointModel.PollingInterval = XmlInterpreter.GetCustomTypeValue<int>("PollingInterval");

            // Each converted field is read with the invariant culture, so "1.5" means one and a
            // half whatever the machine locale. A FormatException or OverflowException nulls only
            // that field and logs a warning, so the rest of the parse continues. Other exception
            // types still propagate.
            try
            {
                dataPointModel.Value = dataPointModel.Converter(XmlInterpreter.GetNodeValue("Value"), CultureInfo.InvariantCulture);
            }
            catch (FormatException exception)
            {
                dataPointModel.Value = null;
                Log.Warn("Value of datapoint could not be parsed", exception);
            }
            catch (OverflowException exception)
            {
                dataPointModel.Value = null;
                Log.Warn("Value of datapoint could not be parsed", exception);
            }

            try
            {
                dataPointModel.LastValue = dataPointModel.Converter(XmlInterpreter.GetNodeValue("LastValue"), CultureInfo.InvariantCulture);
            }
            catch (FormatException exception)
            {
                dataPointModel.LastValue = null;
                Log.Warn("Value of datapoint could not be parsed", exception);
            }
            catch (OverflowException exception)
            {
                dataPointModel.LastValue = null;
                Log.Warn("Value of datapoint could not be parsed", exception);
            }

            try
            {
                // DefaultValue keeps the raw node text and does not go through Converter, unlike
                // Value, LastValue, Min and Max.
                dataPointModel.DefaultValue = XmlInterpreter.GetNodeValue("DefaultValue");
            }
            catch (FormatException exception)
            {
                dataPointModel.DefaultValue = null;
                Log.Warn("Value of datapoint could not be parsed", exception);
            }
            catch (OverflowException exception)
            {
                dataPointModel.DefaultValue = null;
                Log.Warn("Value of datapoint could not be parsed", exception);
            }

            // DefaultValueInit is also stored as raw text and sits outside any try block.
            dataPointModel.DefaultValueInit = XmlInterpreter.GetNodeValue("DefaultValueInit");

            try
            {
                dataPointModel.Min = dataPointModel.Converter(XmlInterpreter.GetNodeValue("Min"), CultureInfo.InvariantCulture);
            }
            catch (FormatException exception)
            {
                dataPointModel.Min = null;
                Log.Warn("Value of datapoint could not be parsed", exception);
            }
            catch (OverflowException exception)
            {
                dataPointModel.Min = null;
                Log.Warn("Value of datapoint could not be parsed", exception);
            }

            try
            {
                dataPointModel.Max = dataPointModel.Converter(XmlInterpreter.GetNodeValue("Max"), CultureInfo.InvariantCulture);
            }
            catch (FormatException exception)
            {
                dataPointModel.Max = null;
                Log.Warn("Value of datapoint could not be parsed", exception);
            }
            catch (OverflowException exception)
            {
                dataPointModel.Max = null;
                Log.Warn("Value of datapoint could not be parsed", exception);
            }

            dataPointModel.Unit = XmlInterpreter.GetNodeValue("Unit");
            dataPointModel.Resolution = XmlInterpreter.GetNodeValue("Resolution");
            dataPointModel.Format = XmlInterpreter.GetNodeValue("Format");

            dataPointModel.MaxLen = XmlInterpreter.GetCustomTypeValue<int>("MaxLen");
            dataPointModel.SizeInBit = XmlInterpreter.GetCustomTypeValue<int>("SizeInBit");

            // This is the subtype parsing hook, reached here once every common field has been
            // assigned.
            this.ParseSpecific(dataPointModel);
        }

        /// <summary>
        /// Hook for subclasses to raise notifications for their own properties; empty by default.
        /// </summary>
        protected virtual void NotifySpecific(IDataPointModel model)
        {
        }

        /// <summary>
        /// Hook for fields that only a subclass knows about; empty by default.
        /// </summary>
        protected virtual void ParseSpecific(IDataPointModel dataPointModel)
        {
        }

        /// <summary>
        /// Raises one change notification for each common field that InternalParse assigns, grouped
        /// the same way. A field added to InternalParse needs a matching line here, or listeners
        /// will not see its update.
        /// </summary>
        private void NotifyCommon(IDataPointModel model)
        {
            model.NotifyProperty(() => model.EntityName);
            model.NotifyProperty(() => model.Enabled);
            model.NotifyProperty(() => model.Visible);
            
            model.NotifyProperty(() => model.LogicalName);
            model.NotifyProperty(() => model.ValueTypeUrn);
            model.NotifyProperty(() => model.ValueSubTypeUrn);
            model.NotifyProperty(() => model.DataPointTypeUrn);
            model.NotifyProperty(() => model.OperationFlags);
            model.NotifyProperty(() => model.EventAlways);
            model.NotifyProperty(() => model.CacheTimeout);
            model.NotifyProperty(() => model.PollingInterval);

            model.NotifyProperty(() => model.Value);
            model.NotifyProperty(() => model.LastValue);
            model.NotifyProperty(() => model.DefaultValue);
            model.NotifyProperty(() => model.Min);
            model.NotifyProperty(() => model.Max);
            model.NotifyProperty(() => model.Unit);
            model.NotifyProperty(() => model.Resolution);
            model.NotifyProperty(() => model.Format);
            
            model.NotifyProperty(() => model.MaxLen);
            model.NotifyProperty(() => model.SizeInBit);
        }
    }
}
