/*
 * Edits an existing internal data point. It passes the result notifier to the shared base, unlike
 * the template, and its SaveCommand runs the base's SaveToModel.
 */
namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.InternalDataPoints
{
    using System;
    using Contracts.DataPoints;
    using Contracts.DevicePackage;
    using ConfigurationServiceClient.Contracts;
    using Interfaces.DataPoints;
    using Interfaces.ViewModel;
    using Prism.Events;
    using Universal;
    using Universal.Helper;
    using Universal.Infrastructure;
    using Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Core.Interfaces.DataPoints;
    using Selsatia.Sollemex.Core.Contracts;

    public class InternalDataPointViewModel : InternalDataPointViewModelBase
    {
        public InternalDataPointViewModel(
            ISelectionProvider<IInternalDataPointViewModel> selectedDataPointProvider,
            Func<string, IDataPointModel, IDataPointTypeViewModel> dataPointTypeViewModelCreator,
            IRepositoryFactory repositoryFactory,
            IInternalDataPointModel model,
            IPackageDefinitionProvider packageDefinitionProvider,
            Func<IDataPointModel, IDataPointLocalizationViewModel> dataPointLocalizationViewModelCreator,
            IPropertyObserverFactory propertyObserverFactory,
            IDataPointPropertiesValidator validator,
            IEntityAddressingScheme entityAddressingScheme,
            IDataPointModelFactory dataPointFactory,
            IEventAggregator eventAggregator,
            IAsyncResultNotifier resultNotifier)
            :
            base(
                model,
                packageDefinitionProvider,
                selectedDataPointProvider,
                dataPointTypeViewModelCreator,
                repositoryFactory,
                propertyObserverFactory,
                validator,
                entityAddressingScheme,
                dataPointFactory,
                eventAggregator,
                resultNotifier,
                dataPointLocalizationViewModelCreator)
        {
            // Saving is delegated entirely to SaveToModel in the base class. This command adds no
            // check of its own.
            this.SaveCommand = new RelayCommand(_ => this.SaveToModel(), false);
        }
    }
}
