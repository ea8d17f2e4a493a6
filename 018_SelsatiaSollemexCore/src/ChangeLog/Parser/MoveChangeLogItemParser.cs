/*
 * Builds a move change-log model from a syndication item whose SubType is exactly "Move". Create
 * makes the model with the item's Id and hands it, with the item, to the inherited Parse.
 * InternalParse copies the moved entity's name and its old and new parent onto it.
 */
using System;
using Selsatia.Sollemex.Core.ChangeLog.Models;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.ChangeLog.Parser
{
    public class MoveChangeLogItemParser : EntityParserBase, IChangeLogItemParser
    {
        public MoveChangeLogItemParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator)
            : base(xmlInterpreterCreator)
        {
        }

        public override EntityType Category => EntityType.ChangeLog;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var model = new MoveChangeLogItemModel(syndicationItem.Id);
            this.Parse(model, syndicationItem);

            return model;
        }

        public override bool CanExecute(XElement xml) => this.CreateXmlInterpreter(xml).GetNodeValue("SubType").Equals("Move");

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            // The cast holds for models made by Create; any other IServiceObject throws
            // InvalidCastException.
            var model = (MoveChangeLogItemModel)serviceObject;

            model.MovedEntityName = xmlInterpreter.GetNodeValue("MovedEntityName");
            model.OldParent = xmlInterpreter.GetNodeValue("OldParent");
            model.NewParent = xmlInterpreter.GetNodeValue("NewParent");
        }
    }
}
