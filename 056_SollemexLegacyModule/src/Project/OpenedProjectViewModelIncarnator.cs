/*
 * Supplies the view model for the opened-project view over an IDynamicModel, handing the
 * view-model factory and object cache to ViewModelIncarnator and adding a completion check of the
 * building and data point tile models on each navigation to the view.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Data;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Selsatia.Sollemex.Core.Navigation;
using Selsatia.Sollemex.Models.Interfaces;
using Microsoft.Practices.Prism.Regions;

namespace Sollemex.LegacyModule.Project
{
    public class OpenedProjectViewModelIncarnator : ViewModelIncarnator<IOpenedProjectViewModel, IDynamicModel>
    {
        private readonly IBuildingTileModel buildingTileModel;
        private readonly IDataPointTileModel dataPointTileModel;

        public OpenedProjectViewModelIncarnator(Func<IDynamicModel, IOpenedProjectViewModel> createViewModel, IObjectCacheFacade objectCache, IBuildingTileModel buildingTileModel, IDataPointTileModel dataPointTileModel)
            :base(createViewModel, objectCache)
        {
            this.buildingTileModel = buildingTileModel;
            this.dataPointTileModel = dataPointTileModel;
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The base handling runs first; the two tile checks follow in fixed order, building
            // before data point.
            base.OnNavigatedTo(navigationContext);
            buildingTileModel.CheckIfFinished();
            dataPointTileModel.CheckIfFinished();
        }
    }
}
