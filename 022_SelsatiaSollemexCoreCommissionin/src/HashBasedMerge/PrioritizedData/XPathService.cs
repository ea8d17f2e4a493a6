/*
 * Finds the top-level property names of an entry's XML that remain user data. Anything prioritized
 * for either side, system data or ignorable is removed. Property names from four sources are
 * turned into root-relative paths and expanded through the injected path-table factory. The GDS
 * system data paths are then added, and each path is removed from a copy of the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Infrastructure;
using IEntry = Selsatia.Sollemex.Core.Contracts.Commissioning.IEntry;

#pragma warning disable 1591

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    internal class XPathService : IXPathService
    {
        private readonly IPrioritizedXPaths              prioritizedXPaths;
        private readonly IPropertyBlackListService              systemDataService;
        private readonly IGdsSystemDataPathService       gdsSystemData;
        private readonly Func<IList<string>, IXmlPathTable> createPathTable;

        public XPathService(IPrioritizedXPaths              prioritizedXPaths,
                            IPropertyBlackListService              systemDataService,
                            IGdsSystemDataPathService       gdsSystemData,
                            Func<IList<string>, IXmlPathTable> createPathTable)
        {
            this.prioritizedXPaths = prioritizedXPaths;
            this.systemDataService = systemDataService;
            this.gdsSystemData     = gdsSystemData;
            this.createPathTable   = createPathTable;
        }

        public IEnumerable<string> GetObvobexUserData(IEntry xmlEntry)
        {
            var namespaceManager = XmlNamespace.ConfigurationNameSpaceManager;
            // The four sources are concatenated lazily; they are enumerated once, when
            // ToPaths(...).ToList() runs.
            var blacklistedProperties = GetObvobexPrioritized(xmlEntry)
                                        .Concat(GetGdsPrioritized(xmlEntry))
                                        .Concat(GetObvobexSystemData(xmlEntry))
                                        .Concat(GetIgnorableData(xmlEntry));

            // Only the property names go through the path table; the GDS system data already
            // arrives as a path list and is appended unchanged.
            var blacklistedPaths = createPathTable(ToPaths(blacklistedProperties).ToList()).GetPathList()
                                                                                           .Concat(GetGdsSystemData(xmlEntry));

            // Works on a copy, so removals never change the entry's own document.
            var doc = new XElement(xmlEntry.Document);
            foreach (var path in blacklistedPaths)
            {
                    // XPathSelectElement returns only the first match, so each path removes at
                    // most one element. A path that matches nothing is skipped.
                    var x = doc.XPathSelectElement(path, namespaceManager);
                    x?.Remove();
            }

            // Only the local names of the remaining direct children are returned; namespaces and
            // nested elements are dropped.
            return doc.Elements().Select(element => element.Name.LocalName);
        }

        public IEnumerable<string> GetObvobexPrioritized(IEntry xmlEntry)
        {
            return prioritizedXPaths.GetObvobexPrioritizedProperties(xmlEntry.Document);
        }

        public IEnumerable<string> GetGdsPrioritized(IEntry xmlEntry)
        {
            return prioritizedXPaths.GetGdsPrioritizedProperties(xmlEntry.Document);
        }

        public IEnumerable<string> GetObvobexSystemData(IEntry xmlEntry)
        {
            return systemDataService.GetSystemData(xmlEntry.EntityType);
        }

        private static IEnumerable<string> ToPaths(IEnumerable<string> properties)
        {
            // Prefixes each property name with "/", so "Name" becomes "/Name".
            return properties.Select(property => $"/{property}");
        }

        private IEnumerable<string> GetIgnorableData(IEntry xmlEntry)
        {
            return systemDataService.GetPropertiesToIgnore();
        }

        /// <summary>
        /// Uses the path table the GDS system data service returns for the entry's entity type.
        /// </summary>
        private IEnumerable<string> GetGdsSystemData(IEntry xmlEntry)
        {
            return gdsSystemData.Get(xmlEntry.EntityType).GetPathList();
        }
    }
}
