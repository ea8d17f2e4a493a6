/*
 * Presents one physical device as a selectable tree item in the commissioning view and runs its
 * commissioning. The constructor wires property observers so that a change of device id
 * re-subscribes to the current connection's offline, state, address and authorization changes.
 * StartCommissioning obtains a runner from the item factory, clears earlier results, executes the
 * runner while streaming progress, and in its finally block publishes results, status and a
 * notification even when the run throws. OnModelStatusChanged and SetShowCommissioningButton turn
 * the run state and the connection state into the button visibility, status and hint properties
 * bound by the view.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.Interfaces.Services;
using Selsatia.Sollemex.Core.Commissioning.Models;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Items;
using Selsatia.Sollemex.Universal.Mvvm;
using log4net;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels
{
    internal class CommissioningOperationViewModel : CommissioningItemViewModelBase, IProgress, ICommissioningItemViewModel, ITreeViewItem
    {
        private readonly ICommissioningWorkInProgressPluginController commissioningWorkInProgressPluginController;
        private readonly ICommissioningResultNotifier resultNotifier;
        private readonly ICommissioningItemFactory commissioningOperationFactory;
        /// <summary>
        /// Holds the runner's execution task from the most recent StartCommissioning call.
        /// </summary>
        private Task<ICommissioningResult> task;
        /// <summary>
        /// Owns the subscriptions to the current connection; they are disposed and rebuilt on each
        /// device id change so that none stay attached to an old connection.
        /// </summary>
        private readonly List<IDisposable> currentDeviceConnectionObserverList = new List<IDisposable>();

        public bool IsSelectable { get; } = true;

        public CommissioningOperationViewModel(
            IPhysicalDeviceModel physicalDeviceModel,
            ICommissioningWorkInProgressPluginController commissioningWorkInProgressPluginController,
            ICommissioningResultNotifier resultNotifier,
            ICommissioningItemFactory commissioningOperationFactory,
            Func<IPhysicalDeviceModel, IDiscoverDeviceHandler> createDiscoveryHandler,
            IStatefulConnectionPool connectionPool,
            IFeatureService featureService,
            Func<IPhysicalDeviceModel, IDeviceBackupAvailabilityService> createDeviceBackupAvailabilityService,
            IDeviceIconReceiver deviceIconReceiver)
            : base(physicalDeviceModel, connectionPool, createDeviceBackupAvailabilityService, featureService)
        {
            this.commissioningWorkInProgressPluginController = commissioningWorkInProgressPluginController;
            this.resultNotifier = resultNotifier;
            this.commissioningOperationFactory = commissioningOperationFactory;
            // The discovery factory is optional; without it DiscoverDeviceHandler stays null.
            DiscoverDeviceHandler = createDiscoveryHandler?.Invoke(PhysicalDeviceModel);
            IconResource = deviceIconReceiver.GetDeviceIconResource(PhysicalDeviceModel.Type);

            // Forwards LastDownload changes on the model as a change of this view model's
            // LastDownload property.
            PropertyObserverFactory.CreateStatic(
                    PhysicalDeviceModel,
                    nameof(PhysicalDeviceModel.LastDownload),
                    _ => RaisePropertyChanged(nameof(LastDownload)),
                    false)
                .Register(this);
            // Each DeviceId change calls OnNewDeviceAssignment, so the connection-backed
            // properties follow whichever connection GetConnection returns for the new id.
            PropertyObserverFactory.CreateStatic(
                    physicalDeviceModel,
                    nameof(PhysicalDeviceModel.DeviceId),
                    _ =>
                    {
                        OnNewDeviceAssignment();
                    }, true)
                .Register(this);
            // HideDeleteApplicationData starts at false and is then set to the result of the
            // DeleteAppFeature availability query once it completes.
            AsyncProperty.Load(
                featureService.IsFeatureAvailable(PhysicalDeviceModel, FeatureEnum.DeleteAppFeature),
                false,
                hideAppDataReset => { HideDeleteApplicationData = hideAppDataReset; });
        }

        public IDiscoverDeviceHandler DiscoverDeviceHandler { get; }
        public bool IsTreeItemExpanderExpanded { get; set; }
        public bool IsTreeItemSelected { get; set; }
        public DateTime? LastDownload => PhysicalDeviceModel.LastDownload;

        public string IconResource { get; protected set; }

        public bool ShowExpander => false;

        public bool DeleteApplicationData
        {
            get => Get<bool>(nameof(DeleteApplicationData));
            set => Set(value, nameof(DeleteApplicationData));
        }

        public bool UploadProjectBackup
        {
            get => Get<bool>(nameof(UploadProjectBackup));
            set => Set(value, nameof(UploadProjectBackup));
        }

        /// <summary>
        /// Written only through the progress callback passed to the runner in StartCommissioning.
        /// </summary>
        public double Progress
        {
            get => Get<double>(nameof(Progress));
            private set => Set(value, nameof(Progress));
        }

        /// <summary>
        /// These read from the current connection and fall back to defaults when there is none.
        /// </summary>
        public string IpString => GetConnection()?.IpString;

        public bool IsUnauthorized => GetConnection()?.IsUnauthorized ?? false;

        public bool IsOffline => GetConnection()?.IsOffline ?? false;

        public string LocalizedState => GetConnection()?.LocalizedState;

        public string ProductName => PhysicalDeviceModel.ProductInformation.ProductName;

        public bool HideDeleteApplicationData
        {
            get => Get<bool>(nameof(HideDeleteApplicationData));
            private set => Set(value, nameof(HideDeleteApplicationData));
        }

        /// <summary>
        /// Returns the status level of the run, or Error when the runner reports no status;
        /// exceptions from runner creation or execution propagate after the finally block has run.
        /// </summary>
        public async Task<ResultLevel> StartCommissioning()
        {
            // Starts from an empty result so that the finally block has results and a status to
            // publish even when CreateRunner or the run throws.
            ICommissioningResult result = new CommissioningOperationRunner.CommissioningResult(_ => { });
            ICommissioningOperationRunner commissioningRunner = null;
            try
            {
                // If this call throws, commissioningRunner is still null when it reaches the
                // plugin controller's Stop call.
                commissioningRunner = await commissioningOperationFactory.CreateRunner(PhysicalDeviceModel).ConfigureAwait(false);

                // Clears the previous run's results and status before IsRunning is set, so the
                // view does not show old errors during the new run.
                ResetCommissioningState();

                IsRunning = true;
                SetShowCommissioningButton();

                task = commissioningRunner.Execute(PhysicalDeviceModel, DeleteApplicationData, UploadProjectBackup, value => { Progress = value; });
                commissioningWorkInProgressPluginController?.Start(commissioningRunner);

                result = await task.ConfigureAwait(false);

                // A result without a status counts as Error.
                return result.Status?.Status ?? ResultLevel.Error;
            }
            finally
            {
                // IsRunning must be false before OnModelStatusChanged below, because
                // HasErrorsOrWarnings is only set when no run is active.
                IsRunning = false;
                SetShowCommissioningButton();

                commissioningWorkInProgressPluginController?.Stop(commissioningRunner);

                RefreshResultList(result.Results);
                Notify(result);
                OnModelStatusChanged(result);
            }
        }

        private void ResetCommissioningState()
        {
            ICommissioningResult reset = new CommissioningOperationRunner.CommissioningResult(_ => { });
            RefreshResultList(reset.Results);
            OnModelStatusChanged(reset);
        }

        /// <summary>
        /// Example: a Warning status sets IsWarning, and if no run is active and the search button
        /// is hidden, HasErrorsOrWarnings is true with the warning hint; an Error status gives the
        /// error hint; a null status yields Planned and no flags, and HintMessage is only assigned
        /// when HasErrorsOrWarnings is true.
        /// </summary>
        private void OnModelStatusChanged(ICommissioningResult result)
        {
            CommissioningStatus = result.Status?.Status ?? ResultLevel.Planned;
            IsWarning = ResultLevel.Warning.Equals(result.Status?.Status);
            HasErrorsOrWarnings = !IsRunning && !ShowSearchButton && (IsWarning || ResultLevel.Error.Equals(result.Status?.Status));
            if (HasErrorsOrWarnings)
            {
                HintMessage = IsWarning
                    ? Resources.Resources.CommissioningWarningHint
                    : Resources.Resources.CommissioningErrorHint;
            }
        }

        /// <summary>
        /// While idle exactly one button shows: a paired, offline device gets the search button and
        /// otherwise the commissioning button; during a run both are hidden.
        /// </summary>
        private void SetShowCommissioningButton()
        {
            ShowCommissioningButton = CanStartCommissioning();
            ShowSearchButton = GetConnection()?.IsPaired == true
                               && IsOffline
                               && !IsRunning;
        }

        private bool CanStartCommissioning()
        {
            return !IsRunning && !(IsOffline && (GetConnection()?.IsPaired ?? false));
        }

        /// <summary>
        /// Without a connection the list stays empty and IpString, IsUnauthorized, IsOffline and
        /// LocalizedState report their defaults.
        /// </summary>
        private void OnNewDeviceAssignment()
        {
            currentDeviceConnectionObserverList.ForEach(observer => observer.Dispose());
            currentDeviceConnectionObserverList.Clear();

            var connection = GetConnection();
            if (connection != null)
            {
                currentDeviceConnectionObserverList.Add(
                    PropertyObserverFactory.CreateStatic(
                            connection,
                            nameof(connection.IsOffline),
                            _ => RaisePropertyChanged(nameof(IsOffline)), true)
                        .Register(this));

                currentDeviceConnectionObserverList.Add(
                    PropertyObserverFactory.CreateStatic(
                            connection,
                            nameof(connection.LocalizedState),
                            _ => RaisePropertyChanged(nameof(LocalizedState)), true)
                        .Register(this));

                currentDeviceConnectionObserverList.Add(
                    PropertyObserverFactory.CreateStatic(
                            connection,
                            nameof(connection.IpString),
                            _ => RaisePropertyChanged(nameof(IpString)), true)
                        .Register(this));

                currentDeviceConnectionObserverList.Add(
                    PropertyObserverFactory.CreateStatic(
                            connection,
                            nameof(connection.IsUnauthorized),
                            _ => RaisePropertyChanged(nameof(IsUnauthorized)), true)
                        .Register(this));

                // A connection state change can alter IsOffline or IsPaired, so the button
                // visibility is recomputed.
                currentDeviceConnectionObserverList.Add(
                    PropertyObserverFactory.CreateStatic(
                            connection,
                            nameof(connection.State),
                            _ =>
                            {
                                // Update state dependent properties
                                SetShowCommissioningButton();
                            }, true)
                        .Register(this));
            }
        }

        private void Notify(ICommissioningResult result)
        {
            // SuppressNotification skips only the external notifier; results and status are still
            // updated by the caller.
            if (!SuppressNotification)
            {
                resultNotifier.Notify(result.Status);
            }
        }
    }
}
