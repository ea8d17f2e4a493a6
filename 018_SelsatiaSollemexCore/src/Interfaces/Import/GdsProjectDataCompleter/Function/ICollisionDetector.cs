/*
 * Reports whether an association entry's channel is already in use.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
namespace Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.Function
{
    internal interface ICollisionDetector
    {
        bool ChannelAlreadyInUse(IAssocEntry associationEntry);
    }
}
