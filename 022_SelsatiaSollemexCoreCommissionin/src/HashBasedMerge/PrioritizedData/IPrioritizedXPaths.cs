/*
 * Yields Obvobex and Gds prioritized property strings read from an XElement instead of from an
 * IKey.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    internal interface IPrioritizedXPaths
    {
        IEnumerable<string> GetObvobexPrioritizedProperties(XElement xml);
        IEnumerable<string> GetGdsPrioritizedProperties(XElement xml);
    }
}
