/*
 * Parses change log XML of subtype EntityCopy into an EntityCopyChangeLogItemModel. After the
 * common author and date fields, it reads the changed object URI, the source and target names and
 * the type.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Sollemex.LegacyModule.Contracts.ChangeLog;
using Selsatia.Sollemex.Models.ChangeLog;
using Selsatia.Sollemex.Models.Interfaces.ChangeLog;
using Selsatia.Sollemex.Universal.Model;

namespace Selsatia.Sollemex.Models.Parser
{
    public class EntityCopyChangeLogItemParser : ChangeLogItemParserBase, IChangeLogItemParser
    {
        public EntityCopyChangeLogItemParser(IXmlInterpreter xmlInterpreter) : base(xmlInterpreter)
        {
        }

        public bool CanCreate(string subtype)
        {
            // Exact, case-sensitive match; a null subtype throws rather than returning false.
            return subtype.Equals("EntityCopy");
        }

        public IChangeLogItemModel Create(IdObject id, XElement xml)
        {
            EntityCopyChangeLogItemModel model = new EntityCopyChangeLogItemModel(id);
            
            Parse(model, xml);

            return model;
        }

        protected override void InternalParse(ChangeLogItemModel serviceObject)
        {
            base.InternalParse(serviceObject);
            // Only an EntityCopyChangeLogItemModel works here: for another type the as cast yields
            // null and the assignments below throw NullReferenceException.
            var moveModel = serviceObject as EntityCopyChangeLogItemModel;
			moveModel.ChangedObjectUri = XmlInterpreter.GetNodeValue("ChangedObjectUri");
			moveModel.CopyFromName = XmlInterpreter.GetNodeValue("CopyFromName");
			moveModel.CopyToName = XmlInterpreter.GetNodeValue("CopyToName");
			moveModel.Type = XmlInterpreter.GetNodeValue("Type");
        }
    }
}
