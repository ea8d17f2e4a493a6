/*
 * Base view model for one physical device in commissioning, exposing bindable flags that derived
 * classes drive. It keeps a filtered list of error and warning results, refilled wholesale from
 * result sequences or incrementally from collection-change events, and derives the warning and
 * error flags and hint text from an operation's status. It also tracks backup availability to hide
 * the project-backup upload, and toggles a details popup that opens only when there are errors or
 * warnings.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.Interfaces.Services;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using log4net;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels
{
    internal abstract class CommissionignItemViewModelBase : NotifyBindableBase
    {
        private readonly IStatefulConnectionPool _connectionPool;
        /// <summary>
        /// Entries added through AddToErrorList are limited to Error and Warning results; the list
        /// is exposed through ErrorResultList.
        /// </summary>
        private readonly SelsatiaObservableViewModelCollection<IResult> _errorResultList = new SelsatiaObservableViewModelCollection<IResult>();
        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected CommissionignItemViewModelBase(IPhysicalDeviceModel physicalDeviceModel,
            IStatefulConnectionPool connectionPool, Func<IPhysicalDeviceModel, IDeviceBackupAvailabilityService> deviceBackupAvailabilitiyServiceCreator)
        {
            PhysicalDeviceModel = physicalDeviceModel;
            _connectionPool = connectionPool;
            var deviceBackupAvailabilityService = deviceBackupAvailabilitiyServiceCreator(physicalDeviceModel);

            // Keeps HideUploadProjectBackup as the inverse of the service's BackupAvailable
            // whenever that property changes; the observer is registered against this view model.
            PropertyObserverFactory.CreateStatic(deviceBackupAvailabilityService, "BackupAvailable",
                feature => { HideUploadProjectBackup = !feature.BackupAvailable; }, false).Register(this);

            // Seeds the flag from the current availability so it is correct before any change
            // notification arrives.
            HideUploadProjectBackup = !deviceBackupAvailabilityService.BackupAvailable;

            // Closes an open popup regardless of state; opens a closed one only if
            // HasErrorsOrWarnings, so a closed popup with no errors stays closed.
            TogglePopupCommand = new RelayCommand(_ => PopupOpen = !PopupOpen && HasErrorsOrWarnings, false);
        }

        public IIdObject Id => PhysicalDeviceModel.Id;

        public string Name => PhysicalDeviceModel.EntityName;

        public string HintMessage
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool HasErrorsOrWarnings
        {
            get => Get<bool>();
            protected set => Set(value);
        }

        public IObservableCollection<IResult> ErrorResultList => _errorResultList;

        public bool IsWarning
        {
            get => Get<bool>();
            protected set => Set(value);
        }

        public bool PopupOpen
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ICommand TogglePopupCommand { get; }

        public bool ShowCommissioningButton
        {
            get => Get<bool>();
            protected set => Set(value);
        }

        public bool ShowSearchButton
        {
            get => Get<bool>();
            protected set => Set(value);
        }

        public bool NeedsConfiguration
        {
            get => Get<bool>();
            protected set => Set(value);
        }

        public bool IsRunning
        {
            get => Get<bool>();
            protected set => Set(value);
        }

        public bool HideUploadProjectBackup
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public ResultLevel CommissioningStatus { get; protected set; } = ResultLevel.Monitoring;

        protected IPhysicalDeviceModel PhysicalDeviceModel { get; }

        /// <summary>
        /// Returns null when the device model does not implement T.
        /// </summary>
        public T GetModel<T>() where T : class
        {
            return PhysicalDeviceModel as T;
        }

        /// <summary>
        /// Replaces the list contents: cleared first, then refilled with only Error and Warning
        /// entries; null results leave it empty. The whole list is then logged at debug level.
        /// </summary>
        protected void RefreshResultList(IEnumerable<IResult> results)
        {
            _errorResultList.Clear();
            AddToErrorList(results);
            Log.Debug("All errors:");
            _errorResultList.ForEach(error => Log.Debug(error));
        }

        /// <summary>
        /// Mirrors a source collection incrementally: Add appends the new items that are IResult
        /// without status filtering, Reset clears, and other actions change nothing.
        /// </summary>
        protected void RefreshResultList(NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    _errorResultList.AddRange(args.NewItems.OfType<IResult>());
                    break;
                case NotifyCollectionChangedAction.Reset:
                    _errorResultList.Clear();
                    break;
            }
        }

        protected void AddToErrorList(IEnumerable<IResult> results)
        {
            if (results != null)
            {
                _errorResultList.AddRange(results.Where(ShouldShowInErrorDetails));
            }
        }

        /// <summary>
        /// True only for Error or Warning; a null result has a null status and is excluded.
        /// </summary>
        private static bool ShouldShowInErrorDetails(IResult modelResult)
        {
            switch (modelResult?.Status)
            {
                case ResultLevel.Error:
                case ResultLevel.Warning:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A null device model passes a null device id to the pool.
        /// </summary>
        protected IStatefulDeviceConnection GetConnection()
        {
            return _connectionPool.GetConnection(PhysicalDeviceModel?.DeviceId);
        }

        /// <summary>
        /// IsWarning is set first because HasErrorsOrWarnings reads it. Example: not running,
        /// search button hidden, status Error gives IsWarning false, HasErrorsOrWarnings true and
        /// the error hint; while running, HasErrorsOrWarnings is false and HintMessage keeps its
        /// previous text.
        /// </summary>
        protected void OnModelStatusChanged(
            IConfigurableCommissioningOperation item)
        {
            IsWarning = ResultLevel.Warning.Equals(item.Status?.Status);
            HasErrorsOrWarnings = !item.IsRunning && !ShowSearchButton &&
                                  (IsWarning || ResultLevel.Error.Equals(item.Status?.Status));
            if (HasErrorsOrWarnings)
            {
                HintMessage = IsWarning
                    ? Resources.Resources.CommissioningWarningHint
                    : Resources.Resources.CommissioningErrorHint;
            }
        }
    }
}
