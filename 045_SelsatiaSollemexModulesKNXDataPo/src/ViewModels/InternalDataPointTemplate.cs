/*
 * Holds a not-yet-created internal data point, using the shared internal data point base. The
 * constructor sets defaults on the wrapped model: event, read and write flags on, EventAlways on,
 * and the first type URN containing "binary". It validates the name at once, so an error is
 * present before the user types anything. DataPointName copies every entered value onto the
 * model's EntityName. SaveCommand does nothing, and the base gets a null result notifier.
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
  using Selsatia.Sollemex.Universal.Interfaces.Helper;

  using Prism.Events;

  using System;
  using System.Linq;

  public class InternalDataPointTemplate : InternalDataPointViewModelBase, IDataPointViewModelTemplate
  {
    public InternalDataPointTemplate(IInternalDataPointModel model,
                                     IPackageDefinitionProvider packageDefinitionProvider,
                                     ISelectionProvider<IInternalDataPointViewModel> selectedDataPointProvider,
                                     Func<string, IDataPointModel, IDataPointTypeViewModel> dataPointTypeViewModelCreator,
                                     Func<IDataPointModel, IDataPointLocalizationViewModel> dataPointLocalizationViewModelCreator,
                                     IRepositoryFactory repositoryFactory,
                                     IPropertyObserverFactory propertyObserverFactory,
                                     IDataPointPropertiesValidator validator,
                                     IEntityAddressingScheme entityAddressingScheme,
                                     IEventAggregator eventAggregator,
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
             resultNotifier: null,
             dataPointLocalizationViewModelCreator,
             featureService,
             knx2GdsTypeMapper,
             groupAddressStyleService,
             groupAddressStyleObserverFactory)
    {
      // The chained assignment sets Event, Read and Write to true in one statement.
      this.Model.OperationFlags.Event = this.Model.OperationFlags.Read = this.Model.OperationFlags.Write = true;
      this.Model.EventAlways = true;

      // Use the "Binary" GDS DPT as default
      this.DataPointTypeUrn = this.DataPointTypes.First(dpt => dpt.ToLower().Contains("binary"));

      // Validates the initial, still-unset name so the template starts out flagged as invalid
      // until a name is entered.
      this.GetNameError(() => this.DataPointName);

      // An empty command, so running Save on the template writes nothing through this class.
      this.SaveCommand = new RelayCommand(_ =>
      {});
    }
    
    /// <summary>
    /// Stored in the base's property store through Get/Set, not in a field of this class.
    /// </summary>
    public string DataPointName
      {
        get => this.Get<string>();
        set
        {
          // The order is store, validate, then write to the model's EntityName. The model is
          // updated even when validation reports an error.
          Set(value);
          this.GetNameError(() => this.DataPointName);
          this.Model.EntityName = value;
        }
      }
  }
}
