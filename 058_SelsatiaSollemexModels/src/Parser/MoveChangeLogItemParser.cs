/*
 * Parses change log XML of subtype Move into a MoveChangeLogItemModel, adding the moved entity's
 * name and its old and new parent to the common author and date fields.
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
    public class MoveChangeLogItemParser : ChangeLogItemParserBase, IChangeLogItemParser
    {
        public MoveChangeLogItemParser(IXmlInterpreter xmlInterpreter) : base(xmlInterpreter)
        {
        }

        public bool CanCreate(string subtype)
        {
            // Exact, case-sensitive match, so "move" is not accepted; a null subtype throws.
            return subtype.Equals("Move");
        }

        public IChangeLogItemModel Create(IdObject id, XElement xml)
        {
            MoveChangeLogItemModel model = new MoveChangeLogItemModel(id);
            
            Parse(model, xml);

            return model;
        }

        protected override void InternalParse(ChangeLogItemModel serviceObject)
        {
            base.InternalParse(serviceObject);
            // Any model other than MoveChangeLogItemModel becomes null here and fails on the next
            // line.
            var moveModel = serviceObject as MoveChangeLogItemModel;
			moveModel.MovedEntityName = XmlInterpreter.GetNodeValue("MovedEntityName");
			moveModel.OldParent = XmlInterpreter.GetNodeValue("OldParent");
			moveModel.NewParent = XmlInterpreter.GetNodeValue("NewParent");
        }
    }
}
