/*
 * Exposes a list of XML path strings used to select content.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    public interface IXmlPathTable
    {
        IEnumerable<string> GetPathList();
    }
}
