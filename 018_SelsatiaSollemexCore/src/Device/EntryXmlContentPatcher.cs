/*
 * Brings the XML document of each entry flagged as an entity up to the current template. The
 * parser registered for the entry's entity type and document supplies that template. The patcher
 * service then adds the nodes and values the document lacks. Other entries are left alone.
 */
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Device
{
    internal class EntryXmlContentPatcher : IEntryPatcher
    {
        private readonly IParserRegistration parserRegistration;

        private ITemplatePatcherService xmlPatcher;

        public EntryXmlContentPatcher(IParserRegistration parserRegistration, ITemplatePatcherService xmlPatcher)
        {
            this.parserRegistration = parserRegistration;
            this.xmlPatcher = xmlPatcher;
        }

        public void AdjustToCurrentTemplate(IEntries deviceEntries)
        {
            foreach (IEntry entity in deviceEntries.Entries.Where((IEntry entry) => entry.IsEntity))
            {
                XElement xmlTemplate = this.parserRegistration.GetSuitableParser(entity.EntityType, entity.Document).GetXmlTemplate();
                // With no patcher service, templates are still fetched but no document is changed.
                this.xmlPatcher?.AddMissingNodesAndValues(xmlTemplate, entity.Document);
            }
        }
    }
}
