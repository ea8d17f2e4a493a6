/*
 * Watches the devices paired with the open project and unpairs any device whose connection reports
 * a different project id. Run takes the paired-device collection and observes it for adds, removes
 * and resets. It also gives each device a property observer on its pooled connection. When that
 * observer fires and the connection is readable, an async membership check starts, and its task is
 * kept so callers can await this instance. deviceHandlers holds one observer per device model and
 * is the state shared by add, remove, Unregister, unpairing, Reset and project close. Deactivate
 * suppresses only the check itself, so observers stay registered.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Autofac;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice
{
    /// <summary>
    /// Clean up device registrations, when a device is removed from the configuration or the whole project is closed. 
    /// </summary>
    public class CleanDevicesMembershipHandler : ICleanDevicesMembershipHandler, IStartable, IWeakEventListenerHost
    {
        /// <summary>
        /// Lazy, so the provider and the pair operation are resolved only when Run or an unpair
        /// first reads Value.
        /// </summary>
        private readonly Lazy<IDevicesCollectionProvider> devicesCollectionProvider;
        private readonly IStatefulConnectionPool statefulConnectionPool;
        private readonly Lazy<IDevicePairOperation> devicePairOperation;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IEventAggregator eventAggregator;
        private readonly ICurrentProjectProvider currentProjectProvider;

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(CleanDevicesMembershipHandler));

        /// <summary>
        /// One observer disposable per paired device, keyed by the model's equality; key presence
        /// prevents a second observer for the same model, and disposing the value stops its
        /// callbacks.
        /// </summary>
        private readonly IDictionary<IPhysicalDeviceModel, System.IDisposable> deviceHandlers = new Dictionary<IPhysicalDeviceModel, System.IDisposable>();
        /// <summary>
        /// Started checks are appended and never removed, so the list also keeps finished tasks.
        /// </summary>
        private readonly IList<Task> tasks = new List<Task>();

        /// <summary>
        ///     Initializes a new instance of the <see cref="CleanDevicesMembershipHandler" /> class.
        /// </summary>
        /// <param name="devicesCollectionProvider">Provides collection of devices from current open project. </param>
        /// <param name="statefulConnectionPool">A Pool of physical devices and their connections.</param>
        /// <param name="devicePairOperation">Operation that may unpair devices from the current open project. </param>
        /// <param name="repositoryFactory">Provides a repository to fetch database objects. </param>
        /// <param name="eventAggregator">Used to subscribe to application events.</param>
        /// <param name="currentProjectProvider">Provides the current opened project</param>
        public CleanDevicesMembershipHandler(
            Lazy<IDevicesCollectionProvider> devicesCollectionProvider,
            IStatefulConnectionPool statefulConnectionPool,
            Lazy<IDevicePairOperation> devicePairOperation,
            IRepositoryFactory repositoryFactory,
            IEventAggregator eventAggregator,
            ICurrentProjectProvider currentProjectProvider)
        {
            WeakEventListenerCollection = new WeakEventListenerCollection();
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.statefulConnectionPool = statefulConnectionPool;
            this.devicePairOperation = devicePairOperation;
            this.repositoryFactory = repositoryFactory;
            this.eventAggregator = eventAggregator;
            this.currentProjectProvider = currentProjectProvider;
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        private bool IsDeactive { get; set; }

        /// <summary>
        /// Makes the handler awaitable; Task.WhenAll covers only the tasks in the list at the time
        /// of the call, and with none it completes at once.
        /// </summary>
        public TaskAwaiter GetAwaiter()
        {
            return Task.WhenAll(tasks).GetAwaiter();
        }

        /// <summary>
        /// Autofac's IStartable entry point, so observation begins when the container starts the
        /// component.
        /// </summary>
        public void Start()
        {
            Run();
        }

        /// <summary>
        /// Each call adds another collection observer and another ClosedProjectEvent subscription;
        /// devices that already have an observer are skipped by the ContainsKey check.
        /// </summary>
        public void Run()
        {
            var devices = devicesCollectionProvider.Value.GetAllPairedDevices();

            new CollectionObserverFactory()
                .Observe(devices)
                .OnChangeDo(OnPairedDevicesChanged)
                .Register(this);

            // Devices already paired at startup raise no Add, so they are registered here from a
            // snapshot.
            RegisterForDevicesConnected(devices.ToList());

            // If GetEvent returns null, no subscription is made and project close never clears the
            // observers.
            eventAggregator.GetEvent<ClosedProjectEvent>()
                ?.Subscribe(_ => OnProjectClosed());
        }

        /// <summary>
        /// Only CheckSingleDeviceProjectMembership reads this flag; while it is set, triggered
        /// checks finish without contacting the device.
        /// </summary>
        public void Deactivate()
        {
            IsDeactive = true;
        }

        public void Reactivate()
        {
            IsDeactive = false;
        }

        /// <summary>
        /// Reloads the model by Id in a fresh repository and, if found, drops its observer; the
        /// device is not unpaired, and removal only takes effect if the reloaded instance equals
        /// the stored key.
        /// </summary>
        public void Unregister(IPhysicalDeviceModel physicalDeviceModel)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                var refreshedDevice = GetDeviceInstanceOrReturnNullIfNotInCurrentProject(physicalDeviceModel, repository);
                if (refreshedDevice != null)
                {
                    RemoveDeviceHandler(refreshedDevice);
                }
                else
                {
                    Log.Debug("did not found instance of physical device. It may be already deleted.");
                }
            }
        }

        /// <summary>
        /// Looks the model up by Id only, with no project test; callers treat null as already
        /// deleted.
        /// </summary>
        private static IPhysicalDeviceModel GetDeviceInstanceOrReturnNullIfNotInCurrentProject(IPhysicalDeviceModel physicalDeviceModel, IRepository repository)
        {
            return repository.GetById<IPhysicalDeviceModel>(physicalDeviceModel.Id);
        }

        /// <summary>
        /// True on mismatch: project "P1" against device id "P2" gives true, and a null device id
        /// also gives true.
        /// </summary>
        private static bool DeviceBelongsToAnotherProject(string deviceProjectId, IProjectModel currentOpenedProject)
        {
            return !currentOpenedProject.LogicalName.Equals(deviceProjectId);
        }

        private void OnProjectClosed()
        {
            DisposeAllDeviceRegistrations();
        }

        /// <summary>
        /// Used on project close and collection Reset; afterwards no device is observed until an
        /// Add registers it again.
        /// </summary>
        private void DisposeAllDeviceRegistrations()
        {
            deviceHandlers.Values.ForEach(d => d.Dispose());
            deviceHandlers.Clear();
        }

        private void RegisterForDevicesConnected(IEnumerable<IPhysicalDeviceModel> physicalDeviceModels)
        {
            foreach (var physicalDeviceModel in physicalDeviceModels)
            {
                RegisterForDeviceConnected(physicalDeviceModel, GetConnection(physicalDeviceModel));
            }
        }

        /// <summary>
        /// A second call for the same model is ignored, keeping the observer on the first
        /// connection.
        /// </summary>
        private void RegisterForDeviceConnected(IPhysicalDeviceModel physicalDeviceModel, IStatefulDeviceConnection statefulDeviceConnection)
        {
            if (!deviceHandlers.ContainsKey(physicalDeviceModel))
            {
                // Watches IsConfiguring, but the callback decides by IsReadable.
                var handler = PropertyObserverFactory.CreateStatic(
                    statefulDeviceConnection,
                    () => statefulDeviceConnection.IsConfiguring,
                    _ => { OnDeviceIsReadableChanged(physicalDeviceModel, statefulDeviceConnection); },
                    true);

                deviceHandlers.Add(physicalDeviceModel, handler);
            }
        }


        private void OnDeviceIsReadableChanged(IPhysicalDeviceModel physicalDeviceModel, IStatefulDeviceConnection statefulDeviceConnection)
        {
            // Non-readable connections start no check and add no task.
            if (statefulDeviceConnection.IsReadable)
            {
                var task = CheckSingleDeviceProjectMembership(physicalDeviceModel, statefulDeviceConnection);
                tasks.Add(task);
            }
        }

        private void OnPairedDevicesChanged(NotifyCollectionChangedEventArgs collectionChangedEventArgs)
        {
            // Replace and Move actions fall through unhandled, so replaced devices keep their old
            // observers.
            switch (collectionChangedEventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    RegisterForDevicesConnected(collectionChangedEventArgs.NewItems.OfType<IPhysicalDeviceModel>());
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var physicalDeviceModel in collectionChangedEventArgs.OldItems.OfType<IPhysicalDeviceModel>())
                    {
                        RemoveDeviceHandler(physicalDeviceModel);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    DisposeAllDeviceRegistrations();
                    break;
            }
        }

        /// <summary>
        /// A model with no entry leaves this as a no-op, so double removal is harmless.
        /// </summary>
        private void RemoveDeviceHandler(IPhysicalDeviceModel physicalDeviceModel)
        {
            if (deviceHandlers.ContainsKey(physicalDeviceModel))
            {
                deviceHandlers[physicalDeviceModel].Dispose();
                deviceHandlers.Remove(physicalDeviceModel);
            }
        }

        private async Task CheckSingleDeviceProjectMembership(IPhysicalDeviceModel physicalDeviceModel, IStatefulDeviceConnection statefulDeviceConnection)
        {
            // Disconnected or deactivated: the task completes at once without any IPC call.
            if (statefulDeviceConnection.IsConnected && !IsDeactive)
            {
                Log.Debug($"Getting project id of {statefulDeviceConnection} to check if device still belongs to this project");

                // ConfigureAwait(false) lets the rest, including the repository work and the
                // unpair, continue off the caller's context.
                var result = await statefulDeviceConnection.GetDeviceConfigurationIpcAsync(false, false).ConfigureAwait(false);

                if (result.Success)
                {
                    var deviceProjectId = result.Result.ProjectId;
                    var currentOpenedProject = currentProjectProvider.GetCurrentOpenedProject();
                    // With no open project, nothing is unpaired even if the ids differ.
                    if (currentOpenedProject != null && DeviceBelongsToAnotherProject(deviceProjectId, currentOpenedProject))
                    {
                        using (var repository = repositoryFactory.CreateRepository())
                        {
                            // Reloading skips devices already deleted and unpairs the repository's
                            // own instance.
                            var refreshedDevice = GetDeviceInstanceOrReturnNullIfNotInCurrentProject(physicalDeviceModel, repository);
                            if (refreshedDevice != null)
                            {
                                ResetProjectsDevicePairing(refreshedDevice, repository);
                            }
                        }
                    }
                }
                else
                {
                    // A failed read only logs, and the device stays paired and observed.
                    Log.Info($"Unable to check the project id of the device. Response was {result}");
                }
            }
        }

        private void ResetProjectsDevicePairing(IPhysicalDeviceModel physicalDeviceModel, IRepository repository)
        {
            // The observer is removed first so this device triggers no further checks; the unpair
            // then uses the same repository.
            RemoveDeviceHandler(physicalDeviceModel);
            devicePairOperation.Value.UnpairDeviceInProject(physicalDeviceModel, repository);
            Log.Info($"Pairing of the device {physicalDeviceModel.EntityName}, {physicalDeviceModel.LogicalName} was resetted because it's used in another project now.");
        }

        private IStatefulDeviceConnection GetConnection(IPhysicalDeviceModel physicalDeviceModel)
        {
            // The pool is keyed by DeviceId, not by the entity Id used for repository lookups.
            return statefulConnectionPool.GetConnection(physicalDeviceModel.DeviceId);
        }
    }
}
