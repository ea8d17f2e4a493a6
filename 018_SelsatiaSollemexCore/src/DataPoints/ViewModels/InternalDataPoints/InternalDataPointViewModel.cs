/*
 * The internal data point view model used for editing. Its save command runs the base Save, which
 * checks the name and writes to the model only when there are no errors and the model reports a
 * change. It can also open its side bar by asking the navigation performer to show the side bar
 * view in the data point side bar region for this view model's Id.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Core.Utility;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helpers;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Microsoft.Practices.Prism.Events;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels.InternalDataPoints
{
    using Contracts.Navigation;

    public class InternalDataPointViewModel : InternalDataPointViewModelBase, ISideBarController
    {
        /// <summary>
        /// Supplied by the constructor and used only by ShowSideBar.
        /// </summary>
        private readonly INavigationRequestPerformer navigationRequestPerformer;

        public InternalDataPointViewModel(ISelectionProvider<IInternalDataPointViewModel> selectedDataPointProvider, IRepositoryFactory repositoryFactory, IInternalDataPointModel model, INavigationRequestPerformer navigationRequestPerformer, IDefinitionsFactory definitionsFactory, IDefinitionsUrnTransformer definitionsUrnTransformer, IPropertyObserverFactory propertyObserverFactory, IDataPointPropertiesValidator validator, IDataPointUrnService dataPointUrnService, IDataPointModelFactory dataPointFactory, IEventAggregator eventAggregator)
            : base(model, definitionsFactory, selectedDataPointProvider, definitionsUrnTransformer, repositoryFactory, propertyObserverFactory, validator, dataPointUrnService, dataPointFactory, eventAggregator)
        {
            SaveCommand = new RelayCommand(_ => Save(), false);
            this.navigationRequestPerformer = navigationRequestPerformer;
        }

        public void ShowSideBar()
        {
            // The view name, region name, this view model's Id and the flag are passed to the
            // performer unchanged.
            navigationRequestPerformer.PerformNavigation(
                "InternalDataPointSidebarView", 
                "DataPointsSideBarRegion", 
                this.Id, 
                true);
        }
    }
}
