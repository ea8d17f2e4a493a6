/*
 * View model for one row of a commissioning list. It wraps an ICommissioningItemModel and exposes
 * to the view the device's connection state, IP address and firmware text, the user's download
 * mark and AppDataReset choice, and the status of an attached ICommissioningProcess. Observers
 * from the factory watch the model, the pooled device connection, the device firmware and, once
 * Process is set, the process progress and flags; each callback raises PropertyChanged for the
 * properties that depend on it. Status properties such as Hint, DownloadStateMessage, Details,
 * IsError and IsWarning are computed on every get from the process Worker task and its
 * Result.Level, so the view sees a change only after such a notification.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Exceptions;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Modules.Commissioning.Properties;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Version;
using Microsoft.Practices.Prism.Mvvm;
using Application = System.Windows.Application;
using Version = Selsatia.Sollemex.Universal.Version.Version;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.Commissioning.ViewModels
{
    using Resources = Selsatia.Sollemex.Modules.Commissioning.Properties.Resources;
    using MainResources = Selsatia.Sollemex.Resources.Resources;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
    using ErrorLevel = Selsatia.Sollemex.Universal.Http.ErrorLevel;
    using DeviceResolverException = Selsatia.Sollemex.Universal.Exceptions.DeviceResolverException;

    /// <summary>
    /// The constructor registers its observers with this instance as host, and
    /// WeakEventListenerCollection hands that host's SymbiontCollection out.
    /// </summary>
    public class CommissioningItemViewModel : BindableBase, ICommissioningItemViewModel, IWeakEventListenerHost
    {
        private readonly ICommissioningItemModel model;

        private readonly IPropertyObserverFactory propertyObserverFactory;
        private readonly IDeviceResolver deviceResolver;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IStatefulConnectionPool connectionPool;
        /// <summary>
        /// Tri-state cache of the stored parameter: null means no choice was made, or an empty
        /// string is stored.
        /// </summary>
        private bool? appDataReset;
        private bool isDetailsPopupOpen;
        /// <summary>
        /// Last computed status text; DownloadStateMessage returns it unchanged when no process is
        /// set or no case matches, and it starts empty.
        /// </summary>
        private string downloadStateMessage = String.Empty;

        /// <summary>
        /// Null until Process is assigned; every status check tests it for null before reading
        /// Worker, Progress or Error.
        /// </summary>
        private ICommissioningProcess process;
        /// <summary>
        /// The process observers are created again each time a non-null Process is set, so they
        /// always follow the current process.
        /// </summary>
        private PropertyObserver<IProgress> valueObserver;
        private PropertyObserver<IProgress> isRunningObserver;
        private PropertyObserver<ICommissioningItemModel> propertyObserver;
        private PropertyObserver<ICommissioningProcess> errorObserver;
        private PropertyObserver<ICommissioningProcess> canceledObserver;
        private PropertyObserver<ICommissioningItemModel> parameterObserver;

        public CommissioningItemViewModel(ICommissioningItemModel model, IPropertyObserverFactory propertyObserverFactory, IDeviceResolver deviceResolver, IRepositoryFactory repositoryFactory, IStatefulConnectionPool connectionPool)
        {
            // Created before any observer below is registered with this instance as host.
            SymbiontCollection = new WeakEventListenerCollection();
            this.model = model;
            this.propertyObserverFactory = propertyObserverFactory;
            this.deviceResolver = deviceResolver;
            this.repositoryFactory = repositoryFactory;
            this.connectionPool = connectionPool;
            // Observers are keyed by property name; a change of CommissioningAction refreshes all
            // status properties, and a change of ParameterSet refreshes only AppDataReset.
            propertyObserver = propertyObserverFactory.Create(model, "CommissioningAction", (ICommissioningItemModel item) => NotifyCommissioningActionChanged());
            parameterObserver = propertyObserverFactory.Create(model, "ParameterSet", (ICommissioningItemModel item) => NotifyParametersChanged());

            // DeviceId reads model.Device.DeviceId, so model must be assigned before this line.
            var connection = this.connectionPool.GetConnection(DeviceId);

            // Seeds ConnectionState from the pool so bindings have a value before any state change
            // is reported.
            ConnectionState = this.connectionPool.GetConnection(DeviceId).State;
            // Watches the State of the pooled connection; the handler receives the connection but
            // re-reads the state from the pool.
            propertyObserverFactory
                .Create(connection, () => connection.State, ConnectionStateChanged)
                .Register(this);
            propertyObserverFactory
                .Create(this.connectionPool.GetConnection(model.Device.DeviceId), () => this.connectionPool.GetConnection(model.Device.DeviceId).State, ConnectionStateChanged)
                .Register(this);

            // Runs the handler once by hand, so IsOffline, ShowWarningIcon, FirmwareVersionShort
            // and ConnectionState reflect the state at construction, not only after the next
            // change.
            ConnectionStateChanged(this.connectionPool.GetConnection(model.Device.DeviceId));

            propertyObserverFactory
                .Create(Model.Device, () => Model.Device.FirmwareVersion, ignore =>
                {
                    // FirmwareVersionShort compares the stored version with the discovered
                    // device's version, so a new stored version has to re-raise it.
                    RaisePropertyChanged(() => FirmwareVersionShort);
                })
                .Register(this);

            // The constructor reads the parameter only if it exists, as does the AppDataReset
            // getter. An empty value stands for null.
            if (this.model.Parameters.ContainsKey("AppDataReset"))
            {
                 // Convert.ToBoolean accepts "True" or "False" in any case, so "True" gives true
                 // and "" gives null, while any other text throws FormatException here.
                 appDataReset = ParseAppDataReset(this.model.Parameters.SingleOrDefault(x => x.Key.Equals("AppDataReset")).Value);
            }
        }

        public Visibility CheckboxVisible
        {
            // The checkbox hides while the device is offline or its process is running; an online,
            // idle row shows it.
            get { return IsOffline || IsRunning ? Visibility.Collapsed : Visibility.Visible; }
        }

        public ICommand DeleteCommand { get; private set; }

        public string DeleteMenuText
        {
            get
            {
                return Resources.CommissionigItemDeleteMenuText;
            }
        }

        public DrawingBrush Icon
        {
            // Looked up in the main window's resources on every get; TryFindResource yields null
            // when the key is missing, and the as-cast yields null for a resource that is not a
            // DrawingBrush.
            get { return Application.Current.MainWindow.TryFindResource("SelsatiaIconDeviceKnxADevice") as DrawingBrush; }
        }

        public ConnectionState ConnectionState
        {
            // Kept through the Get and Set helpers; ConnectionStateChanged writes it and
            // CanUnlockDevice reads it, while IsOffline asks the pool directly.
            get { return Get<ConnectionState>(); }
            set { Set(value); }
        }

        public IIdObject Id
        {
            get { return model.Id; }
        }

        public WeakEventListenerCollection WeakEventListenerCollection => SymbiontCollection;

        /// <summary>
        /// The commissioning item model of this row, cast to T.
        /// </summary>
        public T GetModel<T>() where T : class
        {
            // Gives null when the model does not implement T.
            return model as T;
        }

        public bool? AppDataReset
        {
            get
            {
                // Re-read from Model.Parameters on every get when the key exists, so changes made
                // through the model show up after NotifyParametersChanged. Convert.ToBoolean treats
                // a null value as false.
                if (Model.Parameters.ContainsKey("AppDataReset"))
                {
                    appDataReset = ParseAppDataReset(Model.Parameters["AppDataReset"]);
                }
                return appDataReset;
            }
            set
            {
                // The cache is set first so the string written below and later gets agree.
                appDataReset = value;

                // A nullable bool prints as "True", "False" or an empty string for null;
                // ParseAppDataReset maps "" back to null, so a null choice survives the round
                // trip.
                Model.Parameters["AppDataReset"] = appDataReset.ToString();
                // Each set opens a fresh repository, marks the model updated and saves it, so
                // every toggle is written out at once; the using block disposes the repository
                // afterwards.
                using (IRepository repo = repositoryFactory.CreateRepository())
                {
                    repo.Update(model);
                    repo.SaveChanges();
                }
            }
        }

        public ICommissioningItemModel Model
        {
            get { return model; }
        }

        public bool IsVisible
        {
            get
            {
                return true;
            }
        }

        public ICommissioningProcess Process
        {
            get { return process; }
            set
            {
                // The field is set before the observers and the notification, since their
                // callbacks read it.
                process = value;
                if (value != null)
                {
                    // The observers watch Progress.IsRunning, Progress.Value, Error and Canceled
                    // of the new process.
                    RegisterPropertyChanged(value);
                    // The returned task is not awaited; the status refresh after the worker
                    // finishes runs as its continuation.
                    RegisterTaskCompleted(value.Worker);
                }
                else
                {
                    // Detaching the process drops the observers that watch its error state,
                    // running state and progress.
                    UnRegisterPropertyChanged();
                }
                // Refreshes every status property, whether a process was attached or detached.
                NotifyCommissioningActionChanged();
            }
        }

        /// <summary>
        /// mark this Device for Download Process!
        /// </summary>
        public bool IsMarkedForDownload
        {
            get { return model.IsMarkedForDownload; }
            set
            {
                // Written straight into the model; unlike AppDataReset it is not saved through a
                // repository here.
                model.IsMarkedForDownload = value;
                RaisePropertyChanged(() => IsMarkedForDownload);
            }
        }
        public bool IsWarning
        {
            get
            {
                return IsResultReturnedWarning();
            }
        }

        public bool HasWarningsOrErrors
        {
            get
            {
                // True even after a successful run when copying the project failed.
                return IsError || IsWarning || Model.CopyProjectFailed;
            }
        }

        public string Details
        {
            get
            {
                // Device-reported text wins; the result is only read after the worker ran to
                // completion, see CheckResult.
                if (IsResultReturnedError() || IsResultReturnedWarning())
                {
                    return process.Worker.Result.Information;
                }
                if (HasExceptionOccured())
                {
                    // Joins the messages of all inner exceptions of the process Error, each
                    // followed by a newline; two inner exceptions "A" and "B" give "A", newline,
                    // "B", newline.
                    return process.Error.InnerExceptions.Aggregate(String.Empty,
                        (current, ex) => current + (ex.Message + Environment.NewLine));
                }
                return string.Empty;
            }
        }

        public bool IsDetailsPopupOpen
        {
            get { return isDetailsPopupOpen; }
            set
            {
                isDetailsPopupOpen = value;
                RaisePropertyChanged(() => IsDetailsPopupOpen);
            }
        }

        public ICommand OpenDetailsPopupCommand
        {
            // A new command is built on every get; each execution toggles the popup.
            get { return new RelayCommand(OpenCommiDetails); }
        }

        public bool IsCanceled
        {
            // False while no process is attached.
            get { return process != null && process.Canceled; }
        }

        public bool ResetAppDataPropertyVisible
        {
            get
            {
                return model.CommissioningAction == CommissioningActionType.Download;
            }
        }

        public bool IsError
        {
            get { return HasExceptionOccured() || IsResultReturnedError(); }
        }

        public bool IsRunning
        {
            get { return process != null && process.Progress.IsRunning; }
        }

        /// <summary>
        /// Gets the value of the ProgressBar
        /// </summary>
        public int Progress
        {
            get
            {
                // Gives 0 when no process or no progress object exists.
                if (process != null && process.Progress != null)
                {
                    return process.Progress.Value;
                }
                return 0;
            }
        }

        public string Hint
        {
            get
            {
                // Starts from the generic hint; the checks below may replace it, and a later match
                // overwrites an earlier one.
                var hint = Resources.HintGeneric;
                if (HasExceptionOccured())
                {
                    // Only the first inner exception of the process Error is checked, one level
                    // less deep than in DownloadStateMessage.
                    var exception = GetWorkerException();
                    if (exception is CanNotConnectToDeviceException || exception is ConnectionTimeoutException)
                    {
                        hint = Resources.HintCheckThePhysicalNetworkConnection;
                    }

                    var webException = exception as WebException;
                    if (webException != null)
                    {
                        hint = Resources.HintCheckThePhysicalNetworkConnection;
                    }
                }
                // The result-level branches follow the exception branch and can replace its
                // network hint.
                if (IsResultReturnedSuccess())
                {
                    if (Model.CopyProjectFailed)
                    {
                        hint = Resources.DownloadExportProjectFailed;
                    }
                }
                else if (IsResultReturnedWarning())
                {
                    hint = Resources.HintWarningCheckTheDetailsReturnedByDevice;
                }
                else if (IsResultReturnedError())
                {
                    // An error result with a failed project copy reports the export failure
                    // instead of the device details.
                    if (Model.CopyProjectFailed)
                    {
                        hint = Resources.ProjectExportFailed;
                    }
                    else
                    {
                        hint = Resources.HintErrorCheckTheDetailsReturnedByDevice;
                    }
                }

                return hint;
            }
        }

        public string DownloadStateMessage
        {
            get
            {
                // With no process attached the cached text is returned, which starts as an empty
                // string.
                if(process == null) return downloadStateMessage;
                try
                {     
                    // Counts as in progress only while running with a value from 0 to 99; a
                    // running process at 100 falls through to the checks below.
                    if (process.Progress.IsRunning && process.Progress.Value >= 0 && process.Progress.Value < 100)
                    {
                        downloadStateMessage = Resources.DownloadInProgressMessage;
                    }
                    else if (HasExceptionOccured())
                    {
                        // The generic failure text is set first and only replaced for two kinds of
                        // inner exception of the worker exception.
                        var exception = GetWorkerException();
                        downloadStateMessage = Resources.DefaultDownloadExceptionMessage;
                        if(exception != null)
                        {
                            if(exception.InnerException is CanNotConnectToDeviceException)
                            {
                                downloadStateMessage = Resources.CanNotConnectToDeviceMessage;
                            }
                            if (exception.InnerException is ReceiveTimeoutException )
                            {
                                downloadStateMessage = Resources.ReceiveTimeoutMessage;
                            }
                        }
                    }
                    else if (Model.CopyProjectFailed)
                    {
                        downloadStateMessage = Resources.DownloadWarningMessage;
                    }
                    else if (IsResultReturnedError())
                    {
                        downloadStateMessage = Resources.DeviceReturnsErrorMessage;
                    }
                    else if (process.Canceled)
                    {
                        downloadStateMessage = Resources.DownloadCanceledMessage;
                    }
                    else if (IsResultReturnedWarning())
                    {
                        downloadStateMessage = Resources.DownloadWarningMessage;
                    }
                    else if (HasCompletedSuccessfully())
                    {
                        downloadStateMessage = Resources.DownloadSucceededMessage;
                    }
                }
                catch (Exception)
                {
                    // Any exception while evaluating the status falls back to the generic failure
                    // text.
                    downloadStateMessage = Resources.DefaultDownloadExceptionMessage;
                }

                return downloadStateMessage;
            }
        }

        public bool IsUnpairNeeded
        {
            get
            {
                // True for both unpair actions, with or without update.
                return Model.CommissioningAction == CommissioningActionType.UnpairUpdate ||
                       Model.CommissioningAction == CommissioningActionType.Unpair;
            }
        }

        public string DescriptionName { get { return Resources.ProjectDeviceFieldDescriptionName; } }
        public string DescriptionProductName { get { return Resources.ProjectDeviceFieldDescriptionProductName; } }
        public string DescriptionType { get { return Resources.ProjectDeviceFieldDescriptionType; } }
        public string DescriptionMacAddress { get { return Resources.ProjectDeviceFieldDescriptionMacAddress; } }
        public string DeviceId { get { return model.Device.DeviceId; } }
        public bool IsOffline
        {
            get
            {
                // Asks the pool on every get rather than using the ConnectionState property.
                return connectionPool.GetConnection(DeviceId).State.Equals(ConnectionState.Offline);
            }
        }
        public string DescriptionDeviceId { get { return Resources.ProjectDeviceFieldDescriptionDeviceId; } }
        public string DescriptionFirmwareVersion { get { return Resources.ProjectDeviceFieldDescriptionFirmware; } }
        public string DescriptionIpAddress { get { return Resources.ProjectDeviceFieldDescriptionIpAddress; } }

        public string Title { get { return Resources.ProjectDeviceTooltipHeaderText; } }

        public string IpAddress {
            get
            {
                try
                {
                    var connection = connectionPool.GetConnection(model.Device.DeviceId);
                    // Connecting shows the searching text and Offline the not-available text; any
                    // other state asks the resolver.
                    if (connection.State.Equals(ConnectionState.Connecting))
                    {
                        return Resources.Searching;
                    }
                    if (connection.State.Equals(ConnectionState.Offline))
                    {
                        return Resources.DeviceNotAvailableIpAddressText;
                    }

                    var deviceConnectionInfo = deviceResolver.GetDeviceConnectionInfo(DeviceId);
                    // When the resolver has no connection info or throws DeviceResolverException,
                    // the not-available text is shown too.
                    if (deviceConnectionInfo != null)
                    {
                        return deviceConnectionInfo.IpAddress.ToString();
                    }
                }
                catch (DeviceResolverException)
                {
                    return Resources.DeviceNotAvailableIpAddressText;
                }
                return Resources.DeviceNotAvailableIpAddressText;
            }
        }

        public bool ShowWarningIcon
        {
            // Uses the same check as the command's CanExecute, so the icon shows exactly when the
            // connection is unauthorized.
            get { return CanUnlockDevice(null); }
        }

        public ICommand ResolveWarningCommand
        {
            get { return new RelayCommand(UnlockDevice, CanUnlockDevice); }
        }

        public string FirmwareVersionShort
        {
            get
            {
                // Both versions are compared only for a paired device that has a discovered
                // counterpart; otherwise just the stored version is shown.
                if (Model.Device.IsPaired && PhysicalDeviceIsOnline())
                {
                    string physicalDeviceFirmware = GetPhysicalDeviceFirmware();

                    // The strings are compared; a null stored version gives null, which differs
                    // from any non-null discovered version string.
                    if (Model.Device.FirmwareVersion?.ToString() != physicalDeviceFirmware)
                        return string.Format(MainResources.FirmwareUpdateRequiredVersion,
                                             Version.ReduceVersionString(physicalDeviceFirmware, true), Version.ReduceVersionString(Model.Device.FirmwareVersion?.ToString(), true));
                }
                return Version.ReduceVersionString(Model.Device.FirmwareVersion?.ToString(), true);
            }
        }

        /// <summary>
        /// Contains the EventListeners that are to be refreshed with the View
        /// </summary>
        public WeakEventListenerCollection SymbiontCollection { get; private set; }
        /// <returns>the password is always valid</returns>
        public bool ValidatePassword()
        {
            return true;
        }


        /// <summary>
        /// Called when the action changes, when Process is set, when Error or Canceled changes, and
        /// after the worker task completes.
        /// </summary>
        private void NotifyCommissioningActionChanged()
        {
            RaisePropertyChanged(() => IsCanceled);
            RaisePropertyChanged(() => Progress);
            RaisePropertyChanged(() => IsRunning);
            RaisePropertyChanged(() => IsUnpairNeeded);
            RaisePropertyChanged(() => DownloadStateMessage);
            RaisePropertyChanged(() => ResetAppDataPropertyVisible);
            RaisePropertyChanged(() => Details);
            RaisePropertyChanged(() => Hint);
            RaisePropertyChanged(() => IsWarning);
            RaisePropertyChanged(() => IsError);
            RaisePropertyChanged(() => HasWarningsOrErrors);
            RaisePropertyChanged(() => IsUnpairNeeded);
            RaisePropertyChanged(() => CheckboxVisible);
            
        }

        private void NotifyParametersChanged()
        {
            RaisePropertyChanged(()=>AppDataReset);
        }

        /// <summary>
        /// An empty string gives null and anything else goes through Convert.ToBoolean, so "False"
        /// gives false.
        /// </summary>
        private static bool? ParseAppDataReset(string storedValue) =>
            "".Equals(storedValue) ? (bool?)null : Convert.ToBoolean(storedValue);

        private void RegisterPropertyChanged(ICommissioningProcess process)
        {
            // Running and value changes raise only their own property, while Error and Canceled
            // changes refresh every status property.
            isRunningObserver = propertyObserverFactory.Create(process.Progress, "IsRunning",
                p => RaisePropertyChanged(() => IsRunning));
            errorObserver = propertyObserverFactory.Create(process, "Error",
                p => NotifyCommissioningActionChanged());
            canceledObserver = propertyObserverFactory.Create(process, "Canceled",
                p => NotifyCommissioningActionChanged());
            valueObserver = propertyObserverFactory.Create(process.Progress, "Value",
                p => RaisePropertyChanged(() => Progress));
        }

        private void OpenCommiDetails(object param)
        {
            WpfHelperHacks.SetAlignment();
            // Each call flips the popup, so the same command opens and closes it.
            IsDetailsPopupOpen = !IsDetailsPopupOpen;
        }
        private void UnRegisterPropertyChanged()
        {
            errorObserver = null;
            isRunningObserver = null;
            valueObserver = null;
        }

        private async Task RegisterTaskCompleted(Task task)
        {
            // If the worker faults or is canceled, this await throws and the refresh below is
            // skipped; those outcomes reach the view through the Error and Canceled observers
            // instead.
            await task;
            NotifyCommissioningActionChanged();
        }

        private bool IsResultReturnedError()
        {
            return CheckResult(ErrorLevel.Error);
        }

        /// <summary>
        /// The worker result must have exactly the given level; a null result matches no level.
        /// </summary>
        private bool CheckResult(ErrorLevel level)
        {
            // A result is only read after the worker task has run to completion, so Result is never
            // touched while the task is still running or after it faulted or was canceled.
            return HasProcessCompleted() && process.Worker.Status == TaskStatus.RanToCompletion && process.Worker.Result != null && process.Worker.Result.Level == level;
        }

        private bool HasProcessCompleted()
        {
            // IsCompleted is true once the task has run to completion, faulted or been canceled.
            return process != null && process.Worker != null && process.Worker.IsCompleted;
        }

        private bool IsResultReturnedWarning()
        {
            return CheckResult(ErrorLevel.Warning);
        }

        private bool IsResultReturnedSuccess()
        {
            return CheckResult(ErrorLevel.Success);
        }

        private bool HasCompletedSuccessfully()
        {
            // Also requires that the process reports no Error, even when the worker result says
            // success.
            return HasProcessCompleted() && !HasExceptionOccured() && IsResultReturnedSuccess();
        }

        private bool HasExceptionOccured()
        {
            // Reads the process's own Error, not the fault state of the Worker task.
            return (process != null && process.Error != null);
        }

        private Exception GetWorkerException()
        {
            // Only the first inner exception; it may be null, which DownloadStateMessage checks.
            return process.Error.InnerException;
        }


        private void ConnectionStateChanged(IStatefulDeviceConnection obj)
        {
            RaisePropertyChanged(() => IsOffline);
            RaisePropertyChanged(() => ShowWarningIcon);
            RaisePropertyChanged(() => FirmwareVersionShort);
            // Reads the state again from the pool instead of from the connection passed in.
            ConnectionState = connectionPool.GetConnection(DeviceId).State;
        }

        private void UnlockDevice(object obj)
        {
            // The returned task is discarded, so this returns at once; any resulting state change
            // reaches the row through the connection state observers.
            _ = connectionPool.GetConnection(DeviceId).CheckAuthorizationAsync();
        }

        /// <summary>
        /// Serves both as the command's CanExecute and, with a null argument, as the warning icon
        /// test.
        /// </summary>
        private bool CanUnlockDevice(object obj)
        {
            // A locked device is one whose connection is not authorized.
            return ConnectionState == ConnectionState.UnAuthorized;
        }

        private string GetPhysicalDeviceFirmware()
        {
            // Stays empty when no discovered device is found.
            var physicalDeviceFirmware = string.Empty;
            IDiscoveredDeviceModel physicalDevice = GetPhysicalDevice();

            if (physicalDevice != null)
                physicalDeviceFirmware = physicalDevice.FirmwareVersion?.ToString();

            return physicalDeviceFirmware;
        }

        private IDiscoveredDeviceModel GetPhysicalDevice()
        {
            if (Model.Device.IsPaired)
            {
                var connection = connectionPool.GetConnection(Model.Device.DeviceId);
                // Connected, locked (not authorized) or only discovered on the network.
                if (connection.State == ConnectionState.ConnectionEstablished ||
                    connection.State == ConnectionState.UnAuthorized ||
                    connection.State == ConnectionState.Discovered)
                {
                    // Can still give null when the resolver has not discovered the device.
                    return deviceResolver.GetDiscoveredDeviceById(Model.Device.DeviceId);
                }
            }
            return null;
        }

        private bool PhysicalDeviceIsOnline()
        {
            // Online here means paired, in one of the three listed connection states, and known to
            // the resolver as a discovered device.
            return (GetPhysicalDevice() != null);
        }
    }
}
