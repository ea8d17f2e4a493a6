/*
 * Turns redo and undo change-log entries from XML into UndoRedoChangeLogItemModel objects.
 * CanExecute selects entries by their SubType node, and Create builds the model from the
 * syndication item's id and runs the base Parse. InternalParse takes the nested entry under the
 * Undo node, wraps it, and hands it to the first registered change-log parser that accepts it, so
 * the nested entry goes through the same registry. The nested Undo parser reuses all of this and
 * only changes the accepted subtype and the IsUndo flag.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Core.ChangeLog.Models;

namespace Selsatia.Sollemex.Core.ChangeLog.Parser
{
    public class RedoChangeLogItemParser : EntityParserBase, IChangeLogItemParser
    {
        private const string RedoSubType = "Redo";
        private readonly IParserRegistration parserRegistration;


        public RedoChangeLogItemParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, IParserRegistration parserRegistration)
            : base(xmlInterpreterCreator, (ITemplateFetcher)null)
        {
            this.parserRegistration = parserRegistration;
        }

        public override EntityType Category => EntityType.ChangeLog;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var result = new UndoRedoChangeLogItemModel(syndicationItem.Id);
            Parse(result, syndicationItem);
            return result;
        }

        public override bool CanExecute(XElement xml)
        {
            // Accepts only entries whose SubType equals "Redo" exactly, compared case-sensitively.
            return CreateXmlInterpreter(xml).GetNodeValue("SubType").Equals(RedoSubType);

        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            var result = (UndoRedoChangeLogItemModel)serviceObject;

            // Redo is the default here, and the Undo subclass overwrites it after calling this
            // method.
            result.IsUndo = false;
            // Both parsers read the nested entry from the node named Undo; when that node is
            // absent, ChangeLog is not set.
            var changelog = xmlInterpreter.GetNode("Undo");
            if (changelog != null)
            {
                var changelogPart = new XElement("content", changelog);
                // If no registered change-log parser accepts the nested entry, ChangeLog stays
                // null; if several match, registration order decides.
                var parser = parserRegistration.GetParsersByCategory(EntityType.ChangeLog).FirstOrDefault(c => c.CanExecute(changelogPart));
                // Only Content is set on this item; no Id is assigned before it is passed to
                // Create.
                var syndicationItem = new SimpleSyndicationItem { Content = changelogPart };
                result.ChangeLog = (IChangeLogItemModel)parser?.Create(syndicationItem);
            }
        }
        public class UndoChangeLogItemParser : RedoChangeLogItemParser

        {
            internal const string UndoSubType = "Undo";
            public UndoChangeLogItemParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, IParserRegistration parserRegistration)
        : base(xmlInterpreterCreator, parserRegistration)
             {
            }

            public override bool CanExecute(XElement xml)
            {
                return CreateXmlInterpreter(xml).GetNodeValue("SubType").Equals(UndoSubType);

            }

            protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
            {
                // The base runs first, so the nested entry is parsed before IsUndo is set to true.
                // In the reverse order the base would reset the flag to false.
                base.InternalParse(xmlInterpreter, serviceObject);
                var result = (UndoRedoChangeLogItemModel)serviceObject;
                result.IsUndo = true;
            }

        }
    }

}
