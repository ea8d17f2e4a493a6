/*
 * Patches a single XML entry; the call returns nothing.
 */
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.ObvobexSystemData
{
    internal interface IObvobexSystemDataPatcher
    {
        void Patch(IXmlEntry xmlEntry);
    }
}
