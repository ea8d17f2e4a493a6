/*
 * Builds an association change-log model from a syndication item whose SubType is "Association".
 * CanExecute tests that SubType with an ordinal, case-sensitive comparison. Create makes the model
 * with the item's Id and hands it, with the item, to the inherited Parse. InternalParse copies the
 * action and the Name and Type of Entity1 and Entity2 onto it.
 */
using System;
using Selsatia.Sollemex.Core.ChangeLog.Models;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Types;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.ChangeLog.Parser
{
    public class AssociationChangeLogItemParser : EntityParserBase, IChangeLogItemParser
    {
        public AssociationChangeLogItemParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator)
            : base(xmlInterpreterCreator)
        {
        }

        public override EntityType Category => EntityType.ChangeLog;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var model = new AssociationChangeLogItemModel(syndicationItem.Id);
            this.Parse(model, syndicationItem);

            return model;
        }

        public override bool CanExecute(XElement xml) => this.CreateXmlInterpreter(xml).GetNodeValue("SubType").Equals("Association");

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            // The cast holds for models made by Create; any other IServiceObject throws
            // InvalidCastException.
            var model = (AssociationChangeLogItemModel)serviceObject;

            model.Action = xmlInterpreter.GetNodeValue("Action");

            model.EntityName1 = xmlInterpreter.GetNodeValue("Entity1", "Name");
            model.EntityName2 = xmlInterpreter.GetNodeValue("Entity2", "Name");

            // Name and Type come from the same entity element, so ResourceName1 pairs with
            // EntityName1 and ResourceName2 pairs with EntityName2.
            model.ResourceName1 = xmlInterpreter.GetNodeValue("Entity1", "Type");
            model.ResourceName2 = xmlInterpreter.GetNodeValue("Entity2", "Type");
        }
    }
}
