/*
 * Wraps an existing internal data point model for editing. All arguments, including the result
 * notifier, go unchanged to the shared internal data point base. The only addition is a
 * SaveCommand that calls SaveToModel, where the template's SaveCommand does nothing. Loading,
 * validation and type handling come from the base.
 */
namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels
{
  using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.DataPoints;
  using Selsatia.Sollemex.Core.Contracts.Device;
  using Selsatia.Sollemex.Core.Contracts.DevicePackage;
  using Selsatia.Sollemex.Core.Contracts.Exceptions;
  using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
  using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
  using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
  using Selsatia.Sollemex.Universal;
  using Selsatia.Sollemex.Universal.Infrastructure;
  using Selsatia.Sollemex.Universal.Interfaces.Helper;

  using Prism.Events;

  using System;

  /// <summary>
  /// Unlike the template, this sets no defaults on the model, so the model's stored values are kept
  /// as they are.
  /// </summary>
  public class InternalDataPointViewModel : InternalDataPointViewModelBase
    {
        public InternalDataPointViewModel(ISelectionProvider<IInternalDataPointViewModel> selectedDataPointProvider,
        Func<string, IDataPointModel, IDataPointTypeViewModel> dataPointTypeViewModelCreator,
        IRepositoryFactory repositoryFactory,
        IInternalDataPointModel model,
        IPackageDefinitionProvider packageDefinitionProvider,
           Func<IDataPointModel, IDataPointLocalizationViewModel> dataPointLocalizationViewModelCreator,
        IPropertyObserverFactory propertyObserverFactory,
        IDataPointPropertiesValidator validator,
        IEntityAddressingScheme entityAddressingScheme,
        IEventAggregator eventAggregator,
        IAsyncResultNotifier resultNotifier,
        IFeatureService featureService,
        IKnx2GdsTypeMapper knx2GdsTypeMapper,
        IDataPointProducer dataPointProducer,
        IGroupAddressStyleService groupAddressStyleService,
        IGroupAddressStyleObserverFactory groupAddressStyleObserverFactory)
            : base(model,
           packageDefinitionProvider,
           selectedDataPointProvider,
           dataPointTypeViewModelCreator,
           repositoryFactory,
           propertyObserverFactory,
           validator,
           entityAddressingScheme,
           dataPointProducer,
           eventAggregator,
           resultNotifier,
           dataPointLocalizationViewModelCreator,
           featureService,
           knx2GdsTypeMapper,
           groupAddressStyleService,
           groupAddressStyleObserverFactory)
        {
          // Each run of SaveCommand calls SaveToModel on the base, and the command's parameter is
          // ignored.
          this.SaveCommand = new RelayCommand(_ => this.SaveToModel());
        }
    }
}
