/*
 * Writes a data point's common and subtype fields into an XML template through one XML interpreter
 * held by the serializer. Serialize loads a fresh template into that interpreter and writes the
 * shared fields with SerializeCommon. It then lets subclasses add their own fields through
 * SerializeSpecific and returns the interpreter. Booleans and integers are written with
 * XmlConvert, so they come out in XML form, such as "true" and "30".
 */
using System.Xml;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal.Types;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.DataPoints.DAL
{
    public abstract class DataPointSerializerBase : IDataPointSerializer
    {
        /// <summary>
        /// The same instance is reused by every Serialize call, and each call replaces its XmlFile.
        /// </summary>
        public IXmlInterpreter XmlInterpreter { get; private set; }

        protected DataPointSerializerBase(IXmlInterpreter xmlInterpreter)
        {
            this.XmlInterpreter = xmlInterpreter;
        }

        public virtual void SerializeSpecific(IXmlInterpreter xmlInterpreter, IDataPointInfo dataPointInfo)
        {
        }

        public void SerializeCommon(IXmlInterpreter xmlInterpreter, IDataPointInfo dataPointInfo)
        {
            XmlInterpreter.SetNode("id", dataPointInfo.Id.Id);
            XmlInterpreter.SetNode("EntityName", dataPointInfo.EntityName);
            // XmlConvert writes the lowercase "true" or "false", independent of culture.
            XmlInterpreter.SetNode("Enabled", XmlConvert.ToString(dataPointInfo.Enabled));
            XmlInterpreter.SetNode("Visible", XmlConvert.ToString(dataPointInfo.Visible));

            XmlInterpreter.SetNode("LogicalName", dataPointInfo.LogicalName);
            XmlInterpreter.SetNode("ValueTypeUrn", dataPointInfo.ValueTypeUrn);
            XmlInterpreter.SetNode("ValueSubTypeUrn", dataPointInfo.ValueSubTypeUrn);
            XmlInterpreter.SetNode("DataPointTypeUrn", dataPointInfo.DataPointTypeUrn);

            XmlInterpreter.SetNode("ReadOperation", XmlConvert.ToString(dataPointInfo.OperationFlags.Read));
            XmlInterpreter.SetNode("WriteOperation", XmlConvert.ToString(dataPointInfo.OperationFlags.Write));
            XmlInterpreter.SetNode("EventOperation", XmlConvert.ToString(dataPointInfo.OperationFlags.Event));

            XmlInterpreter.SetNode("EventAlways", XmlConvert.ToString(dataPointInfo.EventAlways));
            XmlInterpreter.SetNode("CacheTimeout", XmlConvert.ToString(dataPointInfo.CacheTimeout));
            XmlInterpreter.SetNode("PollingInterval", XmlConvert.ToString(dataPointInfo.PollingInterval));

            // Value-like fields go through SetGenericNode because their type varies by data point,
            // while DefaultValueInit is written as plain text.
            XmlInterpreter.SetGenericNode("Value", dataPointInfo.Value);
            XmlInterpreter.SetGenericNode("LastValue", dataPointInfo.LastValue);
            XmlInterpreter.SetGenericNode("DefaultValue", dataPointInfo.DefaultValue);
            XmlInterpreter.SetNode("DefaultValueInit", dataPointInfo.DefaultValueInit);
            XmlInterpreter.SetGenericNode("Min", dataPointInfo.Min);
            XmlInterpreter.SetGenericNode("Max", dataPointInfo.Max);

            XmlInterpreter.SetNode("Unit", dataPointInfo.Unit);
            XmlInterpreter.SetNode("Resolution", dataPointInfo.Resolution);
            XmlInterpreter.SetNode("Format", dataPointInfo.Format);
            
            XmlInterpreter.SetNode("MaxLen", XmlConvert.ToString(dataPointInfo.MaxLen));
            XmlInterpreter.SetNode("SizeInBit", XmlConvert.ToString(dataPointInfo.SizeInBit));
        }

        public IXmlInterpreter Serialize(IDataPointInfo knxDataPointInfo)
        {
            // The template must be loaded first, because SerializeCommon and SerializeSpecific
            // write into whatever XmlFile currently holds.
            this.XmlInterpreter.XmlFile = this.GetTemplate();
            this.SerializeCommon(this.XmlInterpreter, knxDataPointInfo);
            this.SerializeSpecific(this.XmlInterpreter, knxDataPointInfo);
            return this.XmlInterpreter;
        }

        /// <summary>
        /// Subclasses return the empty XML skeleton for their entity type.
        /// </summary>
        public abstract XElement GetTemplate();
    }
}
