/*
 * For one key, loads the device entry (FromDevice), the service entry (FromService) and the last
 * commissioned entry, and compares each side against that baseline by hash. GetChanges checks user
 * data, meaning the whole document minus both prioritized path sets, with CheckUserData, and
 * checks each prioritized path set element by element with CheckPrioritizedData. It returns the
 * five flags and both current entries in a Result. PrioritizedDataPatcher reads that Result to
 * pick which parts to copy. The entries service is resolved from the scope on the first GetChanges
 * call, not in the constructor.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Logging;
    using log4net;
    using IResult = Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData.PrioritizedDataPatcher.IResult;

    /// <summary>
    /// Analyzes entry changes on each side
    /// </summary>
    internal class ChangeAnalysis
        : IChangeAnalysis
    {
        private readonly IXPathService pathService;
        /// <summary>
        /// The service is resolved lazily, so it is first needed when a key is analysed, not when
        /// this object is constructed.
        /// </summary>
        private readonly Lazy<IEntriesService> entryService;
        private readonly IEntityHasher entityHasher;
        /// <summary>
        /// Builds a path table from slash-prefixed property paths; if this factory is null,
        /// CheckPrioritizedData has no paths to compare and reports no change.
        /// </summary>
        private readonly Func<IList<string>, IXmlPathTable> createXmlPathTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeAnalysis"/> class.
        /// </summary>
        /// <param name="scope">
        /// The scope.
        /// </param>
        /// <param name="pathService">
        /// The path service.
        /// </param>
        /// <param name="entityHasher">
        /// The entity Hasher.
        /// </param>
        /// <param name="createXmlPathTable">
        /// The create Xml Path Table.
        /// </param>
        public ChangeAnalysis(IRuntimeScope scope, IXPathService pathService, IEntityHasher entityHasher, Func<IList<string>, IXmlPathTable> createXmlPathTable)
        {
            this.pathService = pathService;
            this.entityHasher = entityHasher;
            this.createXmlPathTable = createXmlPathTable;
            // The method group becomes the Lazy's value factory, so Resolve runs once, on the
            // first access to Value.
            this.entryService = new Lazy<IEntriesService>(scope.Resolve<IEntriesService>);
        }

        /// <summary>
        /// Gets the changes
        /// </summary>
        /// <param name="key">The key</param>
        /// <returns>The result</returns>
        public PrioritizedDataPatcher.IResult GetChanges(IKey key)
        {
            // GDS is the device side; its entry is compared against the last commissioned state
            // just like the OBVOBEX entry.
            var gdsEntry = this.GetGdsEntry(key);
            // OBVOBEX is the planning service side, read from FromService.
            var obvobexEntry = this.GetObvobexEntry(key);
            // The last commissioned entry is the shared baseline for all five comparisons below.
            var lstCommissioningEntry = this.GetLstCommissioningEntry(key);
            var obvobexUserDataChange = this.CheckUserData(obvobexEntry, lstCommissioningEntry);
            var obvobexPrioritizedDataChangeOnObvobexSide = this.CheckObvobexPrioritizedData(obvobexEntry, lstCommissioningEntry);
            // Result.UserDataConflict is true only when both this flag and the service-side
            // user-data flag are true.
            var gdsUserDataChange = this.CheckUserData(gdsEntry, lstCommissioningEntry);
            // GDS prioritized paths are checked against the OBVOBEX entry here, so this flag reports
            // whether the service changed data that the device side owns.
            var gdsPrioritizedDataChangeOnObvobexSide = this.CheckGdsPrioritizedData(obvobexEntry, lstCommissioningEntry);
            // Compares the device entry's own prioritized paths against the baseline.
            var gdsPrioritizedDataChangeOnGdsSide = this.CheckGdsPrioritizedData(gdsEntry, lstCommissioningEntry);
            return new Result
            {
                ObvobexEntry = obvobexEntry,
                GdsEntry = gdsEntry,
                ObvobexUserDataChange = obvobexUserDataChange,
                ObvobexPrioritizedDataChangeOnObvobexSide = obvobexPrioritizedDataChangeOnObvobexSide,
                GdsPrioritizedDataChangeOnGdsSide = gdsPrioritizedDataChangeOnGdsSide,
                GdsPrioritizedDataChangeOnObvobexSide = gdsPrioritizedDataChangeOnObvobexSide,
                GdsUserDataChange = gdsUserDataChange,
            };
        }

        /// <summary>
        /// Returns true when the document hashes differ after excluding every prioritized path, so
        /// a change that touches only prioritized elements leaves both hashes equal and yields
        /// false.
        /// </summary>
        private bool CheckUserData(IEntry entry, IEntry lastCommissioningEntry)
        {
            // The exclusion list is taken from the current entry and is then applied to both
            // documents, so both hashes skip the same paths.
            var ignoredPaths = this.pathService.GetObvobexPrioritized(entry)
                .Concat(this.pathService.GetGdsPrioritized(entry))
                .ToArray();
            var currentHashOfUserData = this.GetNormalizedHash(entry.Document, ignoredPaths);
            var lastCommissioningHash = this.GetNormalizedHash(lastCommissioningEntry.Document, ignoredPaths);
            // Hash strings are compared by value.
            return currentHashOfUserData != lastCommissioningHash;
        }

        /// <summary>
        /// Differs from CheckGdsPrioritizedData only in the path set it passes on.
        /// </summary>
        private bool CheckObvobexPrioritizedData(IEntry entry, IEntry lastCommissioningEntry)
        {
            return this.CheckPrioritizedData(entry, lastCommissioningEntry, this.pathService.GetObvobexPrioritized(entry));
        }

        private bool CheckGdsPrioritizedData(IEntry entry, IEntry lastCommissioningEntry)
        {
            return this.CheckPrioritizedData(entry, lastCommissioningEntry, this.pathService.GetGdsPrioritized(entry));
        }

        /// <summary>
        /// Prefixes each property name with a slash (for example "Configuration" becomes
        /// "/Configuration") and expands it through the path table. It then hashes the element
        /// selected at each path in both documents. It returns true at the first mismatch and false
        /// when all paths match or the list is empty.
        /// </summary>
        private bool CheckPrioritizedData(IEntry entry, IEntry lastCommissioningEntry, IEnumerable<string> prioritizedProperties)
        {
            var prioritizedPropertyPaths = this.createXmlPathTable?.Invoke(prioritizedProperties.Select(property => $"/{property}").ToList()).GetPathList();
            var xmlNamespaceManager = Universal.Infrastructure.XmlNamespace.ConfigurationNameSpaceManager;
            // A null path list from the factory or from GetPathList is treated as empty.
            foreach (var prioritizedPropertyPath in prioritizedPropertyPaths ?? Array.Empty<string>())
            {
                // Despite the variable names, entry may be either the service or the device entry;
                // a path with no match on one side passes null to the hasher for that side.
                var obvobexElement = entry.Document.XPathSelectElement(prioritizedPropertyPath, xmlNamespaceManager);
                var lastGdsElement = lastCommissioningEntry.Document.XPathSelectElement(prioritizedPropertyPath, xmlNamespaceManager);
                var currentElementHash = this.GetNormalizedHash(obvobexElement);
                var lastElementHash = this.GetNormalizedHash(lastGdsElement);
                if (currentElementHash != lastElementHash)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The prioritized checks call this with no paths, so the whole selected element is hashed.
        /// </summary>
        private string GetNormalizedHash(XElement xml, params string[] xmlPaths)
        {
            return this.entityHasher.GetDocumentHash(xml, xmlPaths);
        }

        private IEntry GetLstCommissioningEntry(IKey key)
        {
            return this.entryService.Value.LastCommissioning[key];
        }

        private IEntry GetObvobexEntry(IKey key)
        {
            return this.entryService.Value.FromService[key];
        }

        private IEntry GetGdsEntry(IKey key)
        {
            return this.entryService.Value.FromDevice[key];
        }

        /// <summary>
        /// Plain holder filled by GetChanges; only UserDataConflict is computed.
        /// </summary>
        private class Result : PrioritizedDataPatcher.IResult
        {
            /// <summary>
            /// Example: if only the device side changed user data, the result is true &amp;&amp;
            /// false, which is false, so there is no conflict.
            /// </summary>
            public bool UserDataConflict => this.ObvobexUserDataChange && this.GdsUserDataChange;

            public bool ObvobexUserDataChange { get; set; }

            public bool GdsUserDataChange { get; set; }

            public bool ObvobexPrioritizedDataChangeOnObvobexSide { get; set; }

            public bool GdsPrioritizedDataChangeOnObvobexSide { get; set; }

            public bool GdsPrioritizedDataChangeOnGdsSide { get; set; }

            public IEntry ObvobexEntry { get; set; }

            public IEntry GdsEntry { get; set; }
        }
    }
}
