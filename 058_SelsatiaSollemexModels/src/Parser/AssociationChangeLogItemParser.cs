/*
 * Turns change log XML of subtype Association into an AssociationChangeLogItemModel. Create makes
 * the model from the id, and the shared Parse points the interpreter at the XML before this
 * class's InternalParse reads the fields.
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
	public class AssociationChangeLogItemParser : ChangeLogItemParserBase, IChangeLogItemParser
	{
		public AssociationChangeLogItemParser(IXmlInterpreter xmlInterpreter) : base(xmlInterpreter)
        {
        }

        public bool CanCreate(string subtype)
		{
			// The match is exact and case-sensitive, and a null subtype throws.
			return subtype.Equals("Association");
		}

		public IChangeLogItemModel Create(IdObject id, XElement xml)
		{
			AssociationChangeLogItemModel associationChangeLogItemModel = new AssociationChangeLogItemModel(id);
			Parse(associationChangeLogItemModel, xml);
			return associationChangeLogItemModel;
		}

		protected override void InternalParse(ChangeLogItemModel serviceObject)
		{
			// The base call fills the author and both dates first.
			base.InternalParse(serviceObject);
			AssociationChangeLogItemModel associationChangeLogItemModel = serviceObject as AssociationChangeLogItemModel;
		    associationChangeLogItemModel.Action = XmlInterpreter.GetNodeValue("Action");
		    associationChangeLogItemModel.EntityName1 = XmlInterpreter.GetNodeValue("Entity1", "Name");
		    associationChangeLogItemModel.EntityName2 = XmlInterpreter.GetNodeValue("Entity2", "Name");
		    // The resource names come from each entity's Type value, not from a separate resource
		    // element.
		    associationChangeLogItemModel.ResourceName1 = XmlInterpreter.GetNodeValue("Entity1", "Type");
		    associationChangeLogItemModel.ResourceName2 = XmlInterpreter.GetNodeValue("Entity2", "Type");
		}
	}
}
