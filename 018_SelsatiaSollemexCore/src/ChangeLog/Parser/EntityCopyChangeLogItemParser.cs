/*
 * Builds an entity-copy change-log model from a syndication item whose SubType is "EntityCopy",
 * compared ordinally and case-sensitively. Create makes the model with the item's Id and hands it,
 * with the item, to the inherited Parse. InternalParse copies the changed object URI, the source
 * and target names and the type onto it.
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
    public class EntityCopyChangeLogItemParser : EntityParserBase, IChangeLogItemParser
    {
        public EntityCopyChangeLogItemParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator)
            : base(xmlInterpreterCreator)
        {
        }

        public override EntityType Category => EntityType.ChangeLog;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var model = new EntityCopyChangeLogItemModel(syndicationItem.Id);
            this.Parse(model, syndicationItem);

            return model;
        }

        public override bool CanExecute(XElement xml) => this.CreateXmlInterpreter(xml).GetNodeValue("SubType").Equals("EntityCopy");

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            // The cast holds for models made by Create; any other IServiceObject throws
            // InvalidCastException.
            var model = (EntityCopyChangeLogItemModel)serviceObject;

            model.ChangedObjectUri = xmlInterpreter.GetNodeValue("ChangedObjectUri");
            model.CopyFromName = xmlInterpreter.GetNodeValue("CopyFromName");
            model.CopyToName = xmlInterpreter.GetNodeValue("CopyToName");
            model.Type = xmlInterpreter.GetNodeValue("Type");
        }
    }
}
