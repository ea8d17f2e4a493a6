/*
 * Finds the next service object to zoom to, either from ids of the current location and selected
 * item, from their models, or from a level alone.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.General
{
    public interface INextBuildingZoomTileProvider
    {
        IServiceObject GetNext(IIdObject currentLocation, IIdObject selectedItemId);
        IServiceObject GetNext(ILocationModel location, IServiceObject selectedItem);

        IServiceObject GetNext(ILocationModel currentLevel);
    }
}
