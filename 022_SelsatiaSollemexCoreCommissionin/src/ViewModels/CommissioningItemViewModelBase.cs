using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.Interfaces.Services;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using log4net;
using IResult = Selsatia.Sollemex.Core.Contracts.Commissioning.IResult;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels
{
    /// <summary>
    /// The commissioning item view model base.
    /// </summary>
    internal abstract class CommissioningItemViewModelBase : NotifyBindableBase
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(CommissioningItemViewModelBase));
        private readonly IStatefulConnectionPool connectionPool;

        private readonly IFeatureService featureService;

        private bool projectBackupCapable;
        private bool automaticProjectBackup;

        private readonly SelsatiaObservableViewModelCollection<IResult> errorResultList =
                    new SelsatiaObservableViewModelCollection<IResult>();

        /// <summary>
        /// Initializes a new instance of the <see cref="CommissioningItemViewModelBase"/> class.
        /// </summary>
        /// <param name="physicalDeviceModel">The physical device model.</param>
        /// <param name="connectionPool">Pool to all devices</param>
        /// <param name="createDeviceBackupAvailabilityService">Device backup service for visibility.</param>
        /// <param name="featureService">Package service</param>
        protected CommissioningItemViewModelBase(IPhysicalDeviceModel physicalDeviceModel, IStatefulConnectionPool connectionPool, Func<IPhysicalDeviceModel, IDeviceBackupAvailabilityService> createDeviceBackupAvailabilityService, IFeatureService featureService)
        {
            this.PhysicalDeviceModel = physicalDeviceModel;
            this.connectionPool = connectionPool;
            this.featureService = featureService;
            SetupHideProjectBackup(physicalDeviceModel, createDeviceBackupAvailabilityService);
            // Toggling only ever opens the popup when there are errors or warnings; closing always
            // works. For example, open with HasErrorsOrWarnings false gives false.
            this.TogglePopupCommand = new RelayCommand(_ => this.PopupOpen = !this.PopupOpen && this.HasErrorsOrWarnings, false);
        }

        /// <summary>
        /// Gets the Id.
        /// </summary>
        public IIdObject Id => this.PhysicalDeviceModel.Id;

        /// <summary>
        /// Gets the device name of the project.
        /// </summary>
        public string Name => this.PhysicalDeviceModel.EntityName;

        /// <summary>
        /// Gets or sets a value indicating whether notifications should of some kind should be suppressed.
        /// Can be used during a commissioning e.g. if the gui should not inform about state changes.
        /// </summary>
        public bool SuppressNotification { get; set; }

        /// <summary>
        /// Gets the localized message to be used in the gui for tooltips.
        /// </summary>
        public string HintMessage
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets a value indicating whether the device has warnings or errors.
        /// </summary>
        public bool HasErrorsOrWarnings
        {
            get => this.Get<bool>();
            protected set => this.Set(value);
        }

        /// <summary>
        /// Gets a list of errors to display them in the commissioning UI.
        /// </summary>
        public IObservableCollection<IResult> ErrorResultList => this.errorResultList;

        /// <summary>
        /// Gets a value indicating whether the error is a warning.
        /// </summary>
        public bool IsWarning
        {
            get => this.Get<bool>();
            protected set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the error popup is open.
        /// </summary>
        public bool PopupOpen
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets the command to toggle the popup.
        /// </summary>
        public ICommand TogglePopupCommand { get; }

        /// <summary>
        /// Gets the actual commissioning status of the controlled operation.
        /// </summary>
        public ResultLevel CommissioningStatus { get; protected set; } = Core.Contracts.Commissioning.ResultLevel.Done;

        /// <summary>
        /// Gets a value indicating whether a commissioning button can be shown.
        /// </summary>
        public bool ShowCommissioningButton
        {
            get => this.Get<bool>();
            protected set => this.Set(value);
        }

        /// <summary>
        /// Gets a value indicating whether a search button can be shown.
        /// </summary>
        public bool ShowSearchButton
        {
            get => this.Get<bool>();
            protected set => this.Set(value);
        }

        /// <summary>
        /// Gets a value indicating whether the device needs configuration.
        /// </summary>
        public bool NeedsConfiguration
        {
            get => this.Get<bool>();
            protected set => this.Set(value);
        }

        /// <summary>
        /// Gets a value indicating whether the controlled operation is actually running.
        /// </summary>
        public bool IsRunning
        {
            get => this.Get<bool>();
            protected set => this.Set(value);
        }

        /// <summary>
        /// Gets a value indicating whether the upload of a project backup is hidden.
        /// </summary>
        public bool HideUploadProjectBackup
        {
            get => this.Get<bool>();
            private set => this.Set(value);
        }

        /// <summary>
        /// Gets the physical device model.
        /// </summary>
        protected IPhysicalDeviceModel PhysicalDeviceModel { get; }

        /// <summary>
        /// Tries to resolve a specific type of model.
        /// </summary>
        /// <typeparam name="T">model type.</typeparam>
        /// <returns>The resolved type, null if unresolvable.</returns>
        public T GetModel<T>()
            where T : class
        {
            return this.PhysicalDeviceModel as T;
        }

        /// <summary>
        /// Refreshes the list of the error results.
        /// </summary>
        /// <param name="results">List of updates results.</param>
        protected void RefreshResultList(IEnumerable<IResult> results)
        {
            // A full replacement: the list is cleared first, then only error and warning results
            // are added back.
            this.errorResultList.Clear();
            this.AddToErrorList(results);
            Log.Debug($"All errors:");
            this.errorResultList.ForEach(error => Log.Debug(error));
        }

        /// <summary>
        /// Refreshes the list of the error results.
        /// </summary>
        /// <param name="args">Event args; only resolves new items.</param>
        protected void RefreshResultList(NotifyCollectionChangedEventArgs args)
        {
            // Only Add and Reset are handled; removed, replaced or moved items leave the list
            // unchanged until a later full refresh.
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    // NewItems entries that are not IResult are skipped by OfType.
                    this.AddToErrorList(args.NewItems.OfType<IResult>());
                    break;

                case NotifyCollectionChangedAction.Reset:
                    this.errorResultList.Clear();
                    break;
            }
        }

        /// <summary>
        /// Adds the specified items to the error list if necessary.
        /// </summary>
        /// <param name="results">Errors to add if necessary.</param>
        protected void AddToErrorList(IEnumerable<IResult> results)
        {
            // A null results sequence passes null to AddRange; only results whose status is Error
            // or Warning are kept.
            this.errorResultList.AddRange(results?.Where(ShouldShowInErrorDetails));
        }

        /// <summary>
        /// Gets the connection to the underlying device.
        /// </summary>
        /// <returns>An open connection; maybe null.</returns>
        protected IStatefulDeviceConnection GetConnection()
        {
            // When the model is null, a null device id goes to the pool; the returned connection
            // may be null.
            return this.connectionPool.GetConnection(this.PhysicalDeviceModel?.DeviceId);
        }

        /// <summary>
        /// Called when status of the contained operation is changed.
        /// </summary>
        /// <param name="item">The configurable commissioning operation with changed status.</param>
        protected void OnModelStatusChanged(IConfigurableCommissioningOperation item)
        {
            // A null status counts as neither a warning nor an error.
            this.IsWarning = ResultLevel.Warning.Equals(item.Status?.Status);
            // Errors and warnings count only once the operation has stopped and the search button
            // is hidden, so a running operation never reports them.
            this.HasErrorsOrWarnings = !item.IsRunning && !this.ShowSearchButton && (this.IsWarning || ResultLevel.Error.Equals(item.Status?.Status));
            if (this.HasErrorsOrWarnings)
            {
                // HintMessage is only set here and never cleared, so it keeps its last text after
                // the errors or warnings go away.
                this.HintMessage = this.IsWarning ? Resources.Resources.CommissioningWarningHint : Resources.Resources.CommissioningErrorHint;
            }
        }

        private static bool ShouldShowInErrorDetails(IResult modelResult)
        {
            var status = modelResult?.Status;
            return status == ResultLevel.Error || status == ResultLevel.Warning;
        }

        private void SetupHideProjectBackup(IPhysicalDeviceModel physicalDeviceModel,
            Func<IPhysicalDeviceModel, IDeviceBackupAvailabilityService> createDeviceBackupAvailabilityService)
        {
            // The upload stays hidden until backup capability has been reported as available, so
            // it cannot flash visible during loading.
            this.HideUploadProjectBackup = true;
            var backupAvailableProperty = createDeviceBackupAvailabilityService?.Invoke(physicalDeviceModel);
            // The observer reads BackupAvailable at once and again on each change; a missing
            // service counts as not capable.
            PropertyObserverFactory
                .CreateStatic<IDeviceBackupAvailabilityService>(backupAvailableProperty, "BackupAvailable",
                    SetProjectBackupCapable, true)
                .Register(this);
            // The feature lookup runs asynchronously with false as the starting value, so
            // automatic backup counts as off until the answer arrives.
            AsyncProperty.Load(
                this.featureService.IsFeatureAvailable(this.PhysicalDeviceModel,
                    FeatureEnum.AutomaticProjectBackup), false, SetAutomaticProjectBackupFlag);
        }

        private void SetProjectBackupCapable(IDeviceBackupAvailabilityService obj)
        {
            this.projectBackupCapable = obj?.BackupAvailable ?? false;
            this.UpdateHideProjectBackup();
        }

        private void SetAutomaticProjectBackupFlag(bool automaticBackup)
        {
            this.automaticProjectBackup = automaticBackup;
            this.UpdateHideProjectBackup();
        }

        private void UpdateHideProjectBackup()
        {
            // The upload is shown only when the device can take a backup and does not back up
            // automatically. For example, capable true and automatic false shows it; automatic
            // true hides it.
            this.HideUploadProjectBackup = !this.projectBackupCapable || this.automaticProjectBackup;
        }
    }
}
