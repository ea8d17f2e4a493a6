/*
 * Moves a conflicting channel onto a free channel, both given as XML entries.
 */
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.Function
{
    internal interface IMoveChannelService
    {
        void Execute(IXmlEntry conflictingChannel, IXmlEntry freeChannel);
    }
}
