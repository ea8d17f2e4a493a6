/*
 * Drives the usage button for function or data point licensing on one device. The constructor
 * picks the device feature license service for the given context and subscribes to its
 * CurrentCount, CurrentMax and CountStatus; each change copies the value into a bindable property
 * and recomputes the tooltip. UpdateStatus sets the three flags that UpdateToolTip reads, so the
 * tooltip after a count change reflects the last status seen. OpenCommand opens the licensing
 * dialog for the same device and context.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Universal;
using log4net;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Core.Licensing.ViewModels
{
    /// <summary>
    /// ViewModel used for showing licensing ui for functions and datapoints.
    /// </summary>
    public class FeatureLicensingButtonViewModel : NotifyBindableBase, IFeatureLicensingButtonViewModel
    {
        private readonly IDeviceFeatureLicenseService deviceFeatureLicenseService;
        private readonly DeviceFeatureLicenseContextType context;
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(FeatureLicensingButtonViewModel));
        
        /// <summary>
        /// Don't use this ViewModel to work with licenses beyond the functions and datapoints licensing
        /// </summary>
        public FeatureLicensingButtonViewModel(DeviceFeatureLicenseContextType context
            , IPhysicalDeviceModel deviceModel
            , IDeviceFeatureLicensingDialogFactory dialogService
            , IDeviceFeatureLicenseServiceFactory deviceFeatureLicenseServiceFactory)
        {
            this.context = context;
            // The lambda captures the dialog factory and device, so the command opens the dialog
            // with the values given at construction.
            OpenCommand = new RelayCommand(_ => dialogService.ShowDialog(deviceModel, context), false);
            // The service is looked up by device and context; a null result means no service
            // exists for this context.
            deviceFeatureLicenseService = deviceFeatureLicenseServiceFactory[deviceModel, context];

            if (deviceFeatureLicenseService != null)
            {
                // Read once here; SupportsFeature is not observed, so later changes to it do not
                // update the button.
                ShowUsageButton = deviceFeatureLicenseService.SupportsFeature;

                PropertyObserverFactory.CreateStatic<IDeviceFeatureLicenseService>(deviceFeatureLicenseService,
                    () => deviceFeatureLicenseService.CurrentCount,
                    _ => UpdateCount(),
                    true).Register(this);

                PropertyObserverFactory.CreateStatic<IDeviceFeatureLicenseService>(deviceFeatureLicenseService,
                    () => deviceFeatureLicenseService.CurrentMax,
                    _ => UpdateMaxCount(),
                    true).Register(this);

                PropertyObserverFactory.CreateStatic<IDeviceFeatureLicenseService>(deviceFeatureLicenseService,
                    () => deviceFeatureLicenseService.CountStatus,
                    _ => UpdateStatus(),
                    true).Register(this);
            }
            else
            {
                // In this branch no observers are registered, so the counts stay 0, all flags stay
                // false and ToolTipText stays null, while OpenCommand still opens the dialog.
                Log.Fatal($"The service for the feature \"{context}\" is not implemented.");
            }
        }
        
        /// <inheritdoc />
        public ICommand OpenCommand { get; }

        /// <inheritdoc />
        public bool ShowUsageButton
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <inheritdoc />
        public bool ShowWarning
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <inheritdoc />
        public bool ShowError
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <inheritdoc />
        public bool MaxCountReached
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <inheritdoc />
        public int CurrentCount
        {
            get => Get<int>();
            private set => Set(value);
        }

        /// <inheritdoc />
        public int CurrentMaxCount
        {
            get => Get<int>();
            private set => Set(value);
        }

        /// <inheritdoc />
        public string ToolTipText
        {
            get => Get<string>();
            private set => Set(value);
        }
        
        private void UpdateCount()
        {
            // UpdateToolTip here combines the flags from the last UpdateStatus call with the live
            // CountStatus.
            CurrentCount = deviceFeatureLicenseService.CurrentCount;
            UpdateToolTip();
        }
        
        private void UpdateMaxCount()
        {
            CurrentMaxCount = deviceFeatureLicenseService.CurrentMax;
            UpdateToolTip();
        }

        private void UpdateStatus()
        {
            // Statuses map to flags one to one: Exceeded sets ShowError, Reached or AlmostReached
            // sets ShowWarning, and MaxReached sets MaxCountReached; any other status clears all
            // three.
            ShowError = deviceFeatureLicenseService.CountStatus == DeviceFeatureQuantityStatus.Exceeded;
            // AlmostReached is shown with the same warning look as Reached.
            ShowWarning = deviceFeatureLicenseService.CountStatus == DeviceFeatureQuantityStatus.Reached || 
                          deviceFeatureLicenseService.CountStatus == DeviceFeatureQuantityStatus.AlmostReached;

            MaxCountReached = deviceFeatureLicenseService.CountStatus == DeviceFeatureQuantityStatus.MaxReached;
            // The tooltip is recomputed only after all three flags are set, so it never mixes old
            // and new flags.
            UpdateToolTip();
        }
        
        private void UpdateToolTip()
        {
            // Reached is treated like Exceeded for the tooltip text, so it reads "reached" instead of
            // "almost reached".
            bool functionHintMaximumReached = deviceFeatureLicenseService.CountStatus == DeviceFeatureQuantityStatus.Reached;
            // Functions gets the function texts; any other context falls through to the data point
            // texts.
            if (context == DeviceFeatureLicenseContextType.Functions)
            {
                // Priority is MaxReached first, then Exceeded or Reached as the reached text, then
                // AlmostReached as the almost-reached text, otherwise no tooltip. For example,
                // status Reached also sets ShowWarning, but functionHintMaximumReached is checked
                // first, so the reached text shows.
                ToolTipText = MaxCountReached
                ? Resources.Resources.FunctionsHintMaximumReached
                : ShowError || functionHintMaximumReached
                    ? Resources.Resources.FunctionsHintLicensedReached
                    : ShowWarning
                        ? Resources.Resources.FunctionsHintLicensedAlmostReached
                        : null;
                return;
            }
            ToolTipText = MaxCountReached
            ? Resources.Resources.DatapointsHintMaximumReached
            : ShowError || functionHintMaximumReached
                ? Resources.Resources.DatapoinsHintLicensedReached
                : ShowWarning
                    ? Resources.Resources.DatapointsHintLicensedAlmostReached
                    : null;
        }
    }
}
