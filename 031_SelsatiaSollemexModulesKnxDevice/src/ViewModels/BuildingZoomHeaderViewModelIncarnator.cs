/*
 * Supplies header view-models for building locations by handing a factory, which turns an
 * ILocationModel into an IBuildingZoomHeaderViewModel, and an object cache to the
 * ViewModelIncarnator base class.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation;
using Selsatia.Sollemex.Modules.KnxDevices.Interfaces;

namespace Selsatia.Sollemex.Modules.KnxDevices.ViewModels
{
    public class BuildingZoomHeaderViewModelIncarnator : ViewModelIncarnator<IBuildingZoomHeaderViewModel, ILocationModel>
    {
        private const string KnxContentHeaderRegion = "KnxContentHeaderRegion";
        private readonly IRegionResetter regionResetter;

        /// <summary>
        /// The factory and cache go straight to the base constructor; the region resetter is kept
        /// in a field of this class.
        /// </summary>
        public BuildingZoomHeaderViewModelIncarnator(
            Func<ILocationModel, IBuildingZoomHeaderViewModel> createViewModel, IObjectCacheFacade objectCache,
            IRegionResetter regionResetter)
            : base(createViewModel, objectCache)
        {
            this.regionResetter = regionResetter;
        }
    }
}
