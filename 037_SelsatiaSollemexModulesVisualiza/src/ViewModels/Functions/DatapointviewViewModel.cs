/*
 * Backs the editor row for one data point slot of a function. It shows the name of the data point
 * bound to that slot, a label and tooltip taken from the channel definition, and an error while a
 * mandatory slot is empty. The constructor starts asynchronous loads for the label and for whether
 * the slot is mandatory. It then reads the current association and watches the association
 * collection, whose last entry is always passed to LoadAssociatedDataPointName. That method
 * refreshes Name and Tooltip. Two commands open the data point picker and remove the association.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Modules.Visualization.Properties;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using IWeakEventListenerHost = Selsatia.Sollemex.Universal.Collections.IWeakEventListenerHost;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions
{
  public class DatapointviewViewModel : ValidatableBindableBase, IDatapointviewViewModel
  {
    private readonly IFunctionService functionService;
    private readonly ILocalizationService localizationService;
    private readonly IViewController viewController;
    private readonly IDataPointContext dataPointContext;
    private readonly IPackageDefinitionProvider packageDefinitionProvider;
    private readonly IFunctionModel functionModel;
    private readonly IFullQualifiedNameFactory fullQualifiedNameFactory;
    private readonly IDataPointDisplayNameResolverFactory dataPointDisplayNameResolverFactory;
    /// <summary>
    /// Holds the display-name and full-qualified-name registrations that
    /// LoadAssociatedDataPointName creates for the associated data point.
    /// </summary>
    private readonly WeakEventListenerHost weakRegistrationsOfCurrentAssociatedDatapoint = new WeakEventListenerHost();
    private IDataPointModel associatedDatapoint;
    /// <summary>
    /// Starts false, so no "not set" error appears until LoadDataPointNecessity reports the slot as
    /// mandatory.
    /// </summary>
    private bool mandatory;
    /// <summary>
    /// Null means the tooltip localization has not been requested yet; the InitialTypeName getter
    /// fills it on first use.
    /// </summary>
    private string initialTypeName;

    public DatapointviewViewModel(
      IDatapointviewModel model,
      IFunctionService functionService,
      IFunctionModel functionModel,
      ILocalizationService localizationService,
      IDataPointContext datapointContext,
      IViewController viewController,
      IPackageDefinitionProvider packageDefinitionProvider,
      IFullQualifiedNameFactory fullqualifiedNameFactory,
      IDataPointDisplayNameResolverFactory dataPointDisplayNameResolverFactory)
    {
      this.dataPointDisplayNameResolverFactory = dataPointDisplayNameResolverFactory;
      fullQualifiedNameFactory = fullqualifiedNameFactory;
      this.functionModel = functionModel;
      this.viewController = viewController;
      dataPointContext = datapointContext;
      this.functionService = functionService;
      this.localizationService = localizationService;
      Model = model;
      this.packageDefinitionProvider = packageDefinitionProvider;

      // The entity name is passed here and is also LoadDataPointLabel's fallback, so the label
      // shows a sensible text before the channel definition arrives.
      new NotifyTaskCompletion<string>(
        LoadDataPointLabel(functionModel, model.Index),
        ((INamedEntity)Model).EntityName,
        result => { Label = result; });

      // The result goes to EvaluateNecessity, which revalidates Name only when the value actually
      // changes.
      new NotifyTaskCompletion<bool>(LoadDataPointNecessity(functionModel, model.Index), false, EvaluateNecessity);

      // The current association is read once synchronously, so Name and Tooltip are set before the
      // collection observer reports any change.
      var fd = this.functionService.GetAssociatedDataPoint(Model);
      LoadAssociatedDataPointName(fd);
      ObserveAssociatedDatapointAndUpdateName();

      // ShowDataPointViewCommand has no can-execute predicate, while ResetDatapointCommand is
      // enabled only while a data point is associated.
      ShowDataPointViewCommand = new RelayCommand(ShowDataPointView, false);
      ResetDatapointCommand = new RelayCommand(ResetDatapoint, _ => CanResetDatapoint(), false);
    }

    public IDatapointviewModel Model { get; }

    /// <summary>
    /// Every assignment revalidates, so clearing Name on a mandatory slot immediately sets the
    /// FunctionDatapointviewNotSet error.
    /// </summary>
    public string Name
    {
      get { return Get<string>("Name"); }
      set
      {
        Set(value, "Name");
        ValidateName();
      }
    }

    public string DisplayName
    {
      get { return Get<string>("DisplayName"); }
      private set { Set(value, "DisplayName"); }
    }

    public string Tooltip
    {
      get { return Get<string>("Tooltip"); }
      private set { Set(value, "Tooltip"); }
    }

    public string Label
    {
      get { return Get<string>("Label"); }
      private set { Set(value, "Label"); }
    }

    public ICommand ShowDataPointViewCommand { get; }

    public ICommand ResetDatapointCommand { get; }

    /// <summary>
    /// Derived from the resolved display name rather than from associatedDatapoint, so it is false
    /// until the name resolver has produced a non-empty text.
    /// </summary>
    public bool IsDataPointSelected
    {
      get { return !Name.IsEmpty(); }
    }

    /// <summary>
    /// Fallback tooltip used while no data point is associated. The first read starts the tooltip
    /// load and copies the current result, which may still be the entity name. It also registers an
    /// observer that rewrites both this value and Tooltip when the load completes.
    /// </summary>
    private string InitialTypeName
    {
      get
      {
        if (initialTypeName == null)
        {
          var toolTipLocalization = new NotifyTaskCompletion<string>(
            LoadDataPointToolTip(functionModel, Model.Index),
            ((INamedEntity)Model).EntityName);

          initialTypeName = Tooltip = toolTipLocalization.Result;

          PropertyObserverFactory
            .CreateStatic(toolTipLocalization, () => toolTipLocalization.Result, ignore =>
            {
              InitialTypeName = Tooltip = toolTipLocalization.Result;
            }, false)
            .Register(this);
        }

        return initialTypeName;
      }

      set
      {
        initialTypeName = value;
        RaisePropertyChanged(nameof(InitialTypeName));
      }
    }

    /// <summary>
    /// For example, a change from false to true while Name is empty adds the error, and a repeated
    /// true is ignored.
    /// </summary>
    private void EvaluateNecessity(bool result)
    {
      if (result == mandatory) return;
      mandatory = result;
      ValidateName();
    }

    /// <summary>
    /// Picks the data point with the same index from the function's channel definition;
    /// SingleOrDefault throws if two definitions share that index, and a missing definition falls
    /// back to the entity name.
    /// </summary>
    private async Task<string> LoadDataPointLabel(IFunctionModel model, int index)
    {
      var channelDefinition = await localizationService.GetChannelDefinitionAsync(
        model,
        model.ChannelTypeUrn,
        true);

      var dataPointDefinition = channelDefinition?.DataPoints.SingleOrDefault(dp => dp.Index == index);
      return dataPointDefinition != null ? dataPointDefinition.Name : ((INamedEntity)Model).EntityName;
    }

    /// <summary>
    /// Same lookup as LoadDataPointLabel, but it returns the Name of the definition's Value instead
    /// of the definition's own Name.
    /// </summary>
    private async Task<string> LoadDataPointToolTip(IFunctionModel model, int index)
    {
      var channelDefinition = await localizationService.GetChannelDefinitionAsync(
        model,
        model.ChannelTypeUrn,
        true);

      var dataPointDefinition = channelDefinition?.DataPoints.SingleOrDefault(dp => dp.Index == index);
      return dataPointDefinition != null ? dataPointDefinition.Value.Name : ((INamedEntity)Model).EntityName;
    }

    /// <summary>
    /// The slot counts as mandatory only when Mandatory equals "M" in any letter case; a missing
    /// definition, a blank value or any other text gives false.
    /// </summary>
    private async Task<bool> LoadDataPointNecessity(IFunctionModel model, int index)
    {
      var dataPointDefinition = await packageDefinitionProvider.GetChannelDataPointAsync(model, model.ChannelTypeUrn, index, true);
      return !string.IsNullOrWhiteSpace(dataPointDefinition?.Mandatory) && dataPointDefinition.Mandatory.Equals("M", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Errors are cleared first, so an empty optional slot or a filled slot ends up with no error.
    /// </summary>
    private void ValidateName()
    {
      ErrorsContainer.ClearErrors(() => Name);

      if (!IsDataPointSelected && mandatory)
      {
        ErrorsContainer.SetErrors(() => Name, new[]
        {
          Properties.Resources.FunctionDatapointviewNotSet
        });
      }
    }

    /// <summary>
    /// Registrations are only created when a different data point arrives. The display name
    /// resolver feeds Name, and for a non-null data point the full-qualified-name chain feeds
    /// Tooltip, skipping sub-device levels.
    /// </summary>
    private void LoadAssociatedDataPointName(IDataPointModel associatedDataPoint)
    {
      if (associatedDatapoint != associatedDataPoint)
      {
        associatedDatapoint = associatedDataPoint;
        dataPointDisplayNameResolverFactory
          .CreateDisplayName(associatedDataPoint, result => { Name = result; }, weakRegistrationsOfCurrentAssociatedDatapoint);

        if (associatedDataPoint != null)
        {
          fullQualifiedNameFactory.StartOn(associatedDataPoint)
            .Skip(entity => entity is ISubDeviceModel)
            .OnUpdateSetProperty(result => { Tooltip = result; })
            .Register(weakRegistrationsOfCurrentAssociatedDatapoint)
            .Create();
        }
      }

      // This runs even when the data point is unchanged, so passing null again still resets Name
      // and falls back to the initial tooltip.
      if (associatedDatapoint == null)
      {
        Name = string.Empty;
        Tooltip = InitialTypeName;
      }
    }

    /// <summary>
    /// Any change to the association collection treats its last element as the current association;
    /// an empty collection yields null.
    /// </summary>
    private void ObserveAssociatedDatapointAndUpdateName()
    {
      var datapointCollection = functionService.GetAssociatedDataPointModelCollection(Model, this);
      new CollectionObserverFactory()
        .Observe(datapointCollection)
        .OnChangeDo(collectionChange =>
        {
          LoadAssociatedDataPointName(datapointCollection.LastOrDefault());
        })
        .Register(this);
    }

    private bool CanResetDatapoint()
    {
      return associatedDatapoint != null;
    }

    /// <summary>
    /// The field is cleared before the collection notifies. When the observer then passes null, the
    /// comparison in LoadAssociatedDataPointName finds no change, but its null branch still resets
    /// Name and Tooltip.
    /// </summary>
    private void ResetDatapoint(object obj)
    {
      functionService.RemoveDatapointAssociation(Model, associatedDatapoint);
      associatedDatapoint = null;
    }

    /// <summary>
    /// The picker's callback associates the last chosen data point, or null if none is chosen. Its
    /// mode is SingleUpdate only when a name is shown, and the current association, possibly null,
    /// is passed as the preselection.
    /// </summary>
    private void ShowDataPointView(object obj)
    {
      dataPointContext.SetContext(
        newDataPoints => functionService.ChangeAssociatedDataPoint(Model, newDataPoints.LastOrDefault(), string.Empty),
        IsDataPointSelected ? DataPointSelectionType.SingleUpdate : DataPointSelectionType.NoSelection,
        new[] { associatedDatapoint });

      viewController.ShowBigDatapointView();
    }
  }
}
