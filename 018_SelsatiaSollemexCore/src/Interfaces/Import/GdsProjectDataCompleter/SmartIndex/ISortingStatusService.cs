/*
 * Evaluates the sorting status of a location entry, telling whether completion is required.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
namespace Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.SmartIndex
{
    public interface ISortingStatusService
    {
        ISortingStatus Execute(IEntry location);
    }
}
