/*
 * Base for change log parsers. Parse stores the XML in the shared interpreter and then runs
 * InternalParse, which reads the author and the two timestamps here and which subclasses extend.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Models.ChangeLog;

namespace Selsatia.Sollemex.Models.Parser
{
	public abstract class ChangeLogItemParserBase
	{
        protected ChangeLogItemParserBase(IXmlInterpreter xmlInterpreter)
        {
            XmlInterpreter = xmlInterpreter;
        }


        public IXmlInterpreter XmlInterpreter
        {
            get;
            private set;
        }
        public string SubType
        {
            get
            {
                return XmlInterpreter.GetNodeValue("SubType");
            }
        }

        protected void Parse(ChangeLogItemModel serviceObject, XElement xml)
        {
            // This must happen before InternalParse, since every GetNodeValue call reads the XML
            // assigned last; SubType also reads whichever XML was set most recently.
            XmlInterpreter.XmlFile = xml;
            InternalParse(serviceObject);
        }
        protected virtual void InternalParse(ChangeLogItemModel model)
        {
            model.Author = XmlInterpreter.GetNodeValue("Author");
            // ToUniversalTime converts local or unspecified times to UTC and leaves values already
            // in UTC unchanged.
            model.LastModified = XmlInterpreter.GetCustomTypeValue<DateTime>("LastModified").ToUniversalTime();
            model.Created = XmlInterpreter.GetCustomTypeValue<DateTime>("Created").ToUniversalTime();
        }
	}
}
