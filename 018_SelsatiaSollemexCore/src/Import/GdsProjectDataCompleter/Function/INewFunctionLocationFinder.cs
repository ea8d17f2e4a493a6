/*
 * Finds location models during import. One method starts from a channel view entry, the other
 * walks from a location entry toward its parent; both use an entity retriever.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Import;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function
{
    internal interface INewFunctionLocationFinder
    {
        ILocationModel GetDeviceLocation(IXmlEntry channelView, IEntityRetriever entityRetriever);
        ILocationModel GetParentLocationRecursive(IXmlEntry location, IEntityRetriever entityRetriever);
    }
}
