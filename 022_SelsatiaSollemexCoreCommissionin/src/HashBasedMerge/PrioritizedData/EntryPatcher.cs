namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;

    /// <summary>
    /// Patches entities by prioritization
    /// </summary>
    internal class EntryPatcher : IEntryPatcher
    {
        private readonly IXmlContentTransfer xmlContentTransfer;
        private readonly Func<IList<string>, IXmlPathTable> createPathTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntryPatcher"/> class.
        /// </summary>
        /// <param name="xmlContentTransfer">Xml content transfer service</param>
        /// <param name="createPathTable">Path table factory</param>
        public EntryPatcher(IXmlContentTransfer xmlContentTransfer, Func<IList<string>, IXmlPathTable> createPathTable)
        {
            this.xmlContentTransfer = xmlContentTransfer;
            this.createPathTable = createPathTable;
        }

        /// <summary>
        /// Replace gds prioritized data by obvobex
        /// </summary>
        /// <param name="gds">Gds entry</param>
        /// <param name="obvobex">Obvobex entry</param>
        /// <param name="pathsToPrioritizedData">Prioritized data path list</param>
        public void Replace(IEntry gds, IEntry obvobex, IEnumerable<string> pathsToPrioritizedData)
        {
            // Each property name becomes an absolute path, e.g. "FunctionParameters" becomes
            // "/FunctionParameters"; data always flows from the service document into the device
            // document.
            this.xmlContentTransfer.Transfer(obvobex.Document, gds.Document, this.createPathTable?.Invoke(pathsToPrioritizedData.Select(propertyName => $"/{propertyName}").ToList()));
        }
    }
}
