/*
 * Reports whether the channel referenced by an association entry is already in use.
 */
using Selsatia.Sollemex.Core.Contracts.Import;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function
{
    internal interface IChannelAlreadyInUseDetector
    {
        bool ChannelAlreadyInUse(IAssocEntry associationEntry);
    }
}
