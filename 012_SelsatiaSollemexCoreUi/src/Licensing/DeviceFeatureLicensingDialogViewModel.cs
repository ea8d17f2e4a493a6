/*
 * Drives the device feature licensing dialog: it keeps the device name current and maps the
 * feature license service's count status to one of three view states, each with its own event. It
 * also supplies the license package tiles on demand and runs pairing plus license retrieval behind
 * an overlay flag. The constructor wires all observers. If no license service exists for the
 * device and context, ViewState is never set by this class. Closing is signalled only through
 * CloseRequested.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Ui.Licensing
{
  internal class DeviceFeatureLicensingDialogViewModel : NotifyBindableBase, IDeviceFeatureLicensingDialogViewModel
  {
    private readonly IPhysicalDeviceModel device;
    private readonly IPairingAndLicensingService pairingAndLicensingService;
    private readonly Lazy<IEnumerable<ILicensePackageTileViewModel>> licenseTiles;

    public DeviceFeatureLicensingDialogViewModel(
      IDeviceFeatureLicenseServiceFactory deviceFeatureLicenseServiceFactory,
      IPhysicalDeviceModel device,
      DeviceFeatureLicenseContextType featureContext,
      ILicensePackageTileViewModelFactory licenseTileFactory,
      ILicenseManagementNavigator licenseManagementNavigator,
      IPairingAndLicensingService pairingAndLicensingService)
    {
      this.device = device;
      this.pairingAndLicensingService = pairingAndLicensingService;

      // Re-raises DeviceName whenever the device's EntityName changes; there is no initial raise,
      // since the first binding read already returns the current name.
      PropertyObserverFactory.CreateStatic(this.device,
        _ => _.EntityName,
        _ => RaisePropertyChanged(() => DeviceName),
        raiseInitially: false).Register(this);

      // The indexer looks up by device and context; a null result means no status observer, so no
      // state event ever fires.
      var deviceItemLicensingService = deviceFeatureLicenseServiceFactory[this.device, featureContext];
      if (deviceItemLicensingService != null)
      {
        // With raiseInitially true, ViewState is set and one event is raised during construction,
        // before any outside handler can have subscribed.
        PropertyObserverFactory.CreateStatic(deviceItemLicensingService,
          _ => _.CountStatus,
          OnItemsCountStatusChanged,
          raiseInitially: true).Register(this);
      }

      // Lazy caches only the sequence: with the iterator-based tile factory, every enumeration of
      // LicenseTiles creates new tile view models.
      licenseTiles = new Lazy<IEnumerable<ILicensePackageTileViewModel>>(() => licenseTileFactory.GetViewModels(this.device));

      // Can-execute returns false while DialogOverlayActive is true, blocking a second refresh
      // during a running one.
      RefreshLicensesCommand = new RelayCommand(param => PairAndRefreshLicenses(),
        _ => !DialogOverlayActive);
      // Set true here and not changed anywhere else in this class.
      RefreshLicensesFinished = true;
    }

    #region Events
    public event EventHandler<DialogViewModelBase<MessageDialogCommand>.ModalDialogEventArgs> CloseRequested;

    // this event is called when the licenses are okay. 
    public event EventHandler DeviceFeatureAmountOkEvent;

    // this event is called when the limit is almost reached. 
    public event EventHandler DeviceFeatureAlmostReachedEvent;

    // this event is called when the limit is exceeded. 
    public event EventHandler DeviceFeatureAmountExceededEvent;
    #endregion

    public static string DialogName => "DeviceFeaturesLicensingDialogView";

    public string HelpChapter => "main/LicenceOverview/LicenceOverview.htm#LicenceOverview";

    public string ViewName => DialogName;

    public string DeviceName => device.EntityName;

    public ICommand RefreshLicensesCommand { get; }

    public bool RefreshLicensesFinished
    {
      get => Get<bool>();
      set => Set(value);
    }

    public string ViewState
    {
      get => Get<string>();
      set => Set(value);
    }

    public bool DialogOverlayActive
    {
      get => Get<bool>();
      set => Set(value);
    }

    public IEnumerable<ILicensePackageTileViewModel> LicenseTiles => licenseTiles.Value;

    public void CloseDialog()
    {
      // Subscribers receive null event args and must not dereference them.
      OnCloseRequested(null);
    }

    /// <summary>
    /// The overlay flag brackets the awaited pairing and license retrieval; clearing it makes the
    /// refresh command executable again.
    /// </summary>
    public async void PairAndRefreshLicenses()
    {
      DialogOverlayActive = true;
      await pairingAndLicensingService.PairDeviceAndRetrieveLicenses(device);

      DialogOverlayActive = false;
    }

    protected virtual void OnCloseRequested(DialogViewModelBase<MessageDialogCommand>.ModalDialogEventArgs eventArgs)
    {
      CloseRequested?.Invoke(this, eventArgs);
    }

    /// <summary>
    /// AlmostReached maps to AlmostReachedState and Ok maps to ItemsAvailableState; any other
    /// status, including null from a null service, maps to ExceededState.
    /// </summary>
    private void OnItemsCountStatusChanged(IDeviceFeatureLicenseService deviceQuantityFeatureLicenseService)
    {
      switch (deviceQuantityFeatureLicenseService?.CountStatus)
      {
        case DeviceFeatureQuantityStatus.AlmostReached:
          ViewState = DeviceFeatureLicensingDialogStateNames.AlmostReachedState;
          DeviceFeatureAlmostReachedEvent?.Invoke(this, EventArgs.Empty);
          break;

        case DeviceFeatureQuantityStatus.Ok:
          ViewState = DeviceFeatureLicensingDialogStateNames.ItemsAvailableState;
          DeviceFeatureAmountOkEvent?.Invoke(this, EventArgs.Empty);
          break;

        default:
          ViewState = DeviceFeatureLicensingDialogStateNames.ExceededState;
          DeviceFeatureAmountExceededEvent?.Invoke(this, EventArgs.Empty);
          break;
      }
    }
  }
}
