/*
 * Overwrites selected properties of a device XML entry with the values held by the repository's
 * current service object. The property list for the entry's category comes from the blacklist
 * service. The cached service object is serialized back to XML with the parser chosen by category
 * and content. Each listed property node in the entry is then replaced by the node of the same
 * name from that serialization.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.ObvobexSystemData
{
    internal class ObvobexSystemDataPatcher : IObvobexSystemDataPatcher
    {
        private readonly IRepository repository;
        private readonly IPropertyBlackListService systemDataService;
        private readonly IParserRegistration parsers;
        private readonly Func<XElement, IXmlInterpreter> createXmlReader;

        public ObvobexSystemDataPatcher(IRuntimeScope scope,
                                    IParserRegistration parsers,
                                    IPropertyBlackListService systemDataService,
                                    Func<XElement, IXmlInterpreter> createXmlReader)
        {
            this.parsers             = parsers;
            this.systemDataService   = systemDataService;
            this.createXmlReader     = createXmlReader;
            repository               = scope?.Resolve<IRepository>();
        }

        public void Patch(IXmlEntry xmlEntry)
        {
            var systemData = systemDataService.GetSystemData(xmlEntry.Category);
            // A null property list means the category has no system data, and the entry is left
            // unchanged.
            if (systemData != null)
                PatchSystemData(xmlEntry, systemData);
        }

        private void PatchSystemData(IXmlEntry deviceXml, IEnumerable<string> obvobexSystemDataProperties)
        {
            // Serialization happens once per entry, before the loop, so every property is read
            // from the same snapshot.
            var obvobexXml = GetObvobexXml(deviceXml);

            foreach (var property in obvobexSystemDataProperties)
            {
                // Each listed property takes the service object's value, so for these properties
                // the repository copy wins over the imported XML. When no serialized XML exists,
                // null is passed as the replacement node.
                deviceXml.ReplaceNode(property, obvobexXml?.GetNode(property));
            }
        }

        private IXmlInterpreter GetObvobexXml(IXmlEntry xmlEntry)
        {
            var serviceObject = repository?.GetCachedModelById<IServiceObject>(xmlEntry.GetEntityId());
            return Serialize(serviceObject, xmlEntry);
        }

        private IXmlInterpreter Serialize(IServiceObject serviceObject, IXmlEntry xmlEntry)
        {
            // The parser's output is cast to XElement; a result of any other type throws
            // InvalidCastException.
            return createXmlReader?.Invoke((XElement)parsers.GetSuitableParser(xmlEntry.Category, xmlEntry.Content)
                                                            .Serialize(serviceObject));
        }
    }
}
