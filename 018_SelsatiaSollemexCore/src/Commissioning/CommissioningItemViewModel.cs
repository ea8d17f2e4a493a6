/*
 * Presents one physical device in the commissioning list, with its connection and an optional
 * commissioning process. It derives running, error, warning, canceled, progress, hint, details and
 * status text from the process's Error, Canceled flag, progress and completed worker result. When
 * a process is assigned, property observers on the connection, the progress and the process
 * re-raise notifications for the derived properties, and completion of the worker raises one more
 * round. The connection's offline flag is observed from construction on and refreshes the checkbox
 * visibility and the status text.
 */
namespace Selsatia.Sollemex.Core.Commissioning
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Exceptions;
    using Selsatia.Sollemex.Core.Contracts.GdsApi;
    using Selsatia.Sollemex.Interactivity;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Resources;
    using Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Exceptions;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Http;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Interfaces.Progress;
    using Selsatia.Sollemex.Universal.Mvvm;
    using Selsatia.Sollemex.Universal.Tools;

    /// <inheritdoc cref="ICommissioningItemViewModel" />
    /// <seealso cref="NotifyBindableBase" />
    public class CommissioningItemViewModel : NotifyBindableBase, ICommissioningItemViewModel
    {
        /// <summary>
        /// Used each time a process is assigned to create the observers that feed change
        /// notifications.
        /// </summary>
        private readonly IPropertyObserverFactory propertyObserverFactory;

        private ICommissioningProcess process;
        private bool isDetailsPopupOpen;        

        /// <summary>
        /// These fields hold the observers for the current process; UnRegisterPropertyChanged sets
        /// the process-related ones to null when Process is set to null.
        /// </summary>
        private PropertyObserver<IProgress> valueObserver;
        private PropertyObserver<IProgress> isRunningObserver;
        private PropertyObserver<ICommissioningProcess> errorObserver;
        private PropertyObserver<ICommissioningProcess> canceledObserver;
        private PropertyObserver<IStatefulDeviceConnection> deviceConnectionObserver;
        /// <summary>
        /// Last computed status text. It is returned unchanged while no process is attached, and
        /// kept when no branch in DownloadStateMessage matches.
        /// </summary>
        private string downloadStateMessage = string.Empty;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="CommissioningItemViewModel" /> Klasse.
        /// </summary>
        /// <param name="model">Das Model.</param>
        /// <param name="propertyObserverFactory">The property observer factory.</param>
        /// <param name="connectionPool">The connection pool.</param>
        public CommissioningItemViewModel(
            IPhysicalDeviceModel model, 
            IPropertyObserverFactory propertyObserverFactory,
            IStatefulConnectionPool connectionPool)
        {
            this.Model = model;
            this.propertyObserverFactory = propertyObserverFactory;
            // The connection is fetched from the pool by device id once, so Connection stays the
            // same object for the lifetime of this view model.
            this.Connection = connectionPool.GetConnection(this.Model.DeviceId);
            this.OpenDetailsPopupCommand = new RelayCommand(this.OpenCommiDetails, false);
            // Static observer on IsOffline, registered against this instance, which re-raises
            // CheckboxVisible and DownloadStateMessage whenever the device goes online or offline.
            PropertyObserverFactory.CreateStatic(
                    this.Connection,
                    () => this.Connection.IsOffline,
                    _ => { this.ConnectionStateChanged(); })
                .Register(this);

            // Raised once up front so that bindings pick up the initial offline state.
            this.ConnectionStateChanged();
        }

        /// <inheritdoc />
        public IStatefulDeviceConnection Connection { get; }

        /// <inheritdoc />
        public Visibility CheckboxVisible
        {
            get
            {
                // The selection checkbox shows only for an online device with no running download;
                // for example, an online device that is running gives Collapsed.
                if (!this.Connection.IsOffline && !this.IsRunning)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }
        
        /// <inheritdoc />
        public string IconResource => DeviceIconReceiver.GetDeviceIconResource(this.Model.Type);

        /// <inheritdoc />
        public IIdObject Id => this.Model.Id;

        /// <inheritdoc />
        public IPhysicalDeviceModel Model { get; }

        /// <inheritdoc />
        public ICommissioningProcess Process
        {
            get
            {
                return this.process;
            }

            set
            {
                // The field is set before the observers are registered, so every handler reads the
                // new process.
                this.process = value;
                if (value != null)
                {
                    // New observers replace any from an earlier process in the fields. The task
                    // returned by RegisterTaskCompleted is not awaited here; its continuation
                    // raises notifications once the worker finishes.
                    this.RegisterPropertyChanged(value);
                    this.RegisterTaskCompleted(value.Worker);
                }
                else
                {
                    this.UnRegisterPropertyChanged();
                }

                // Notifications are raised in both cases so bindings re-read every derived
                // property; for example, a cleared process shows Progress 0 and IsRunning false.
                this.NotifyCommissioningActionChanged();
            }
        }

        /// <inheritdoc />
        public bool IsWarning => this.IsResultReturnedWarning();

        /// <inheritdoc />
        public bool HasWarningsOrErrors => this.IsError || this.IsWarning || this.Model.CopyProjectFailed;

        /// <inheritdoc />
        public string Details
        {
            get
            {
                // Device-reported information comes first. These checks require a worker that ran
                // to completion with a non-null result, so reading Result here does not block and
                // is not null.
                if (this.IsResultReturnedError() || this.IsResultReturnedWarning())
                {
                    // ReSharper disable once PossibleNullReferenceException
                    return this.process.Worker.Result.Information;
                }

                if (this.HasExceptionOccured())
                {
                    // Joins every inner exception message, each followed by Environment.NewLine;
                    // for example, messages A and B give A, newline, B, newline.
                    return this.process.Error.InnerExceptions.Aggregate(
                        string.Empty,
                        (current, ex) => current + (ex.Message + Environment.NewLine));
                }

                if (this.Model.CopyProjectFailed)
                {
                    return Resources.DownloadExportProjectFailedDetails;
                }

                return string.Empty;
            }
        }
        
        /// <inheritdoc />
        public bool IsDetailsPopupOpen
        {
            get
            {
                return this.isDetailsPopupOpen;
            }

            set
            {
                this.isDetailsPopupOpen = value;

                // Raised on every set, even when the value does not change.
                this.OnPropertyChanged(() => this.IsDetailsPopupOpen);
            }
        }

        /// <inheritdoc />
        public ICommand OpenDetailsPopupCommand { get; }

        /// <inheritdoc />
        public bool IsCanceled => this.process?.Canceled == true;

        /// <inheritdoc />
        public bool ResetAppDataPropertyVisible => true;

        /// <inheritdoc />
        public bool IsError => this.HasExceptionOccured() || this.IsResultReturnedError();

        /// <inheritdoc />
        public bool IsRunning => !this.IsError && this.process?.Canceled == false && this.process?.Progress.IsRunning == true;

        /// <inheritdoc />
        public int Progress => this.process?.Progress?.Value ?? 0;

        /// <inheritdoc />
        public string Hint
        {
            get
            {
                // Starts from the generic hint. The exception checks may replace it, and the
                // result-based branches below run after them, so they decide the final value.
                var hint = Resources.HintGeneric;
                if (this.HasExceptionOccured())
                {
                    var ex = this.GetWorkerException();
                    // GetWorkerException reads Error.InnerException. Connection failures, timeouts
                    // and web exceptions all map to the same network hint.
                    if (ex is CanNotConnectToDeviceException || ex is ConnectionTimeoutException)
                    {
                        hint = Resources.HintCheckThePhysicalNetworkConnection;
                    }

                    if (ex is WebException)
                    {
                        hint = Resources.HintCheckThePhysicalNetworkConnection;
                    }
                }

                // A Success result with a failed project copy still shows the export-failure hint.
                // An Error result uses the same flag to choose between the export-failed hint and
                // the device-details hint.
                if (this.IsResultReturnedSuccess() && this.Model.CopyProjectFailed)
                {
                    hint = Resources.DownloadExportProjectFailed;
                }
                else if (this.IsResultReturnedWarning())
                {
                    hint = Resources.HintWarningCheckTheDetailsReturnedByDevice;                    
                }
                else if (this.IsResultReturnedError())
                {
                    hint = this.Model.CopyProjectFailed ? Resources.ProjectExportFailed : Resources.HintErrorCheckTheDetailsReturnedByDevice;
                }

                return hint;
            }
        }
        
        /// <inheritdoc />
        public string DownloadStateMessage
        {
            get
            {
                // Without a process, the stored message is returned unchanged and nothing is
                // recomputed.
                if (this.process == null) //// Fix for: "Error while loading of CommissionViewModel: DownloadStateMessage"
                {
                    return this.downloadStateMessage;
                }

                // The order of checks sets the priority: running, exception, failed project copy,
                // device error, cancel, device warning, success. For example, a canceled process
                // whose project copy failed reports the warning message. Any exception during
                // evaluation falls back to the default exception message.
                try
                {
                    if (this.IsRunning)
                    {
                        this.downloadStateMessage = this.Connection.IsPreCommissioning ? Resources.PreparingDownloadInProgressMessage : Resources.DownloadInProgressMessage;
                    }
                    else if (this.HasExceptionOccured())
                    {
                        var ex = this.GetWorkerException();

                        this.downloadStateMessage = Resources.DefaultDownloadExceptionMessage;
                        if (ex != null)
                        {

                            // Here the inner exception of the worker exception is tested, one
                            // level deeper than the checks in Hint; if it matches neither type,
                            // the default message stays.
                            if (ex.InnerException as CanNotConnectToDeviceException != null)
                            {
                                this.downloadStateMessage = Resources.CanNotConnectToDeviceMessage;
                            }

                            if (ex.InnerException as ConnectionTimeoutException != null)
                            {
                                this.downloadStateMessage = Resources.ReceiveTimeoutMessage;
                            }
                        }
                    }
                    else if (this.Model.CopyProjectFailed)
                    {
                        this.downloadStateMessage = Resources.DownloadWarningMessage;
                    }
                    else if (this.IsResultReturnedError())
                    {
                        this.downloadStateMessage = Resources.DeviceReturnsErrorMessage;
                    }
                    else if (this.process.Canceled)
                    {
                        this.downloadStateMessage = Resources.DownloadCanceledMessage;
                    }
                    else if (this.IsResultReturnedWarning())
                    {
                        this.downloadStateMessage = Resources.DownloadWarningMessage;
                    }
                    else if (this.HasCompletedSuccessfully())
                    {
                        this.downloadStateMessage = Resources.DownloadSucceededMessage;
                    }
                }
                catch (Exception)
                {
                    this.downloadStateMessage = Resources.DefaultDownloadExceptionMessage;
                }

                return this.downloadStateMessage;
            }
        }

        /// <inheritdoc />
        public T GetModel<T>() 
            where T : class
        {
            // Returns null when the model is not of type T.
            return this.Model as T;
        }

        /// <summary>
        /// Every derived property depends on the same process and connection state, so all of them
        /// are raised together.
        /// </summary>
        private void NotifyCommissioningActionChanged()
        {
            this.OnPropertyChanged(() => this.IsCanceled);
            this.OnPropertyChanged(() => this.Progress);
            this.OnPropertyChanged(() => this.IsRunning);

            this.OnPropertyChanged(() => this.DownloadStateMessage);
            this.OnPropertyChanged(() => this.ResetAppDataPropertyVisible);
            this.OnPropertyChanged(() => this.Details);
            this.OnPropertyChanged(() => this.Hint);
            this.OnPropertyChanged(() => this.IsWarning);
            this.OnPropertyChanged(() => this.IsError);
            this.OnPropertyChanged(() => this.HasWarningsOrErrors);
            this.OnPropertyChanged(() => this.CheckboxVisible);
        }

        private void RegisterPropertyChanged(ICommissioningProcess commissioningProcess)
        {
            // Each observer forwards a change to the full notification set. The connection
            // observer watches IsPreCommissioning because it decides which in-progress message is
            // shown.
            this.deviceConnectionObserver = this.propertyObserverFactory.Create(
                this.Connection,
                () => this.Connection.IsPreCommissioning,
                item =>
                {
                    this.NotifyCommissioningActionChanged();
                });

            this.isRunningObserver = this.propertyObserverFactory.Create(
                commissioningProcess.Progress,
                () => commissioningProcess.Progress.IsRunning,
                item =>
                {
                    this.NotifyCommissioningActionChanged();
                });

            this.errorObserver = this.propertyObserverFactory.Create(
                commissioningProcess,
                () => commissioningProcess.Error,
                item =>
                {
                    this.NotifyCommissioningActionChanged();
                });

            this.canceledObserver = this.propertyObserverFactory.Create(
                commissioningProcess,
                () => commissioningProcess.Canceled,
                item =>
                {
                    this.NotifyCommissioningActionChanged();
                });

            // Progress value changes raise only Progress, not the whole set.
            this.valueObserver = this.propertyObserverFactory.Create(
                commissioningProcess.Progress,
                () => commissioningProcess.Progress.Value,
                this.ProgressChanged);
        }

        private void ProgressChanged(IProgress obj)
        {
            this.OnPropertyChanged(() => this.Progress);
        }

        private void OpenCommiDetails(object param)
        {
            WpfHelperHacks.SetAlignment();
            // Each execution flips the open state, so the command both opens and closes the popup.
            this.IsDetailsPopupOpen = !this.IsDetailsPopupOpen;
        }

        private void UnRegisterPropertyChanged()
        {
            this.isRunningObserver = null;
            this.errorObserver = null;
            this.canceledObserver = null;
            this.valueObserver = null;
        }

        /// <summary>
        /// Awaits the worker and then raises the notifications again. If the worker faults, the
        /// await rethrows into the returned task and no notification is raised here.
        /// </summary>
        private async Task RegisterTaskCompleted(Task task)
        {
            await task;
            this.NotifyCommissioningActionChanged();
        }
        

        private bool IsResultReturnedError()
        {
            return this.CheckResult(ErrorLevel.Error);
        }

        private bool CheckResult(ErrorLevel level)
        {
            // The result is only read once the worker has run to completion, so Result never blocks; a
            // null result matches no level.
            return this.process?.Worker?.Status == TaskStatus.RanToCompletion && this.process.Worker.Result != null && this.process.Worker.Result.Level == level;
        }

        private bool HasProcessCompleted()
        {
            // IsCompleted is also true for faulted and canceled tasks, not only for successful
            // runs.
            return this.process?.Worker?.IsCompleted == true;
        }

        private bool IsResultReturnedWarning()
        {
            return this.CheckResult(ErrorLevel.Warning);
        }

        private bool IsResultReturnedSuccess()
        {
            return this.CheckResult((ErrorLevel.Success));
        }

        private bool HasCompletedSuccessfully()
        {
            // Requires completion, no process error and a Success-level result.
            return this.HasProcessCompleted()
                && this.HasExceptionOccured() == false
                && this.IsResultReturnedSuccess();
        }

        private bool HasExceptionOccured()
        {
            // Looks only at the process's Error property, not at the worker's task status.
            return this.process?.Error != null;
        }

        private Exception GetWorkerException()
        {
            // Expects a process with a non-null Error; both callers check HasExceptionOccured
            // first.
            return this.process.Error.InnerException;
        }

        private void ConnectionStateChanged()
        {
            // Both properties read Connection.IsOffline, through IsRunning and CheckboxVisible.
            this.OnPropertyChanged(() => this.CheckboxVisible);
            this.OnPropertyChanged(() => this.DownloadStateMessage);
        }
    }
}
