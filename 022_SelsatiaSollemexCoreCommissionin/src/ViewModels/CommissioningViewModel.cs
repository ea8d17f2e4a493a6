/*
 * Backs the commissioning list. Its command pairs a device through the pairing service and, on
 * success, hands the item to the commissioning queue, recording the task so the view model itself
 * can be awaited. It reacts to aggregator events in two ways: it opens a detach dialog on the
 * first configurable item once the queue has no current item, and it reopens the commissioning
 * popup when commissioning finishes. These subscriptions are made at construction and on each
 * project open, and are disposed on project close. The nested types run a device search with a
 * five-second Spinning flag, choose an item view model by package state version, and report
 * results as messages plus a finished-status event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac.Core;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.Models.Events;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;
using IAsyncResultNotifier = Selsatia.Sollemex.Universal.Infrastructure.IAsyncResultNotifier;
using IDispatcherTimerWrapper = Selsatia.Sollemex.Universal.Interfaces.IDispatcherTimerWrapper;
using IViewController = Selsatia.Sollemex.Core.Contracts.IViewController;
using IResult = Selsatia.Sollemex.Core.Contracts.Commissioning.IResult;
using Autofac.Features.Indexed;
using System.Windows;
using ClosingProjectEvent = Selsatia.Sollemex.Core.Contracts.Projects.ClosingProjectEvent;
using ClosingProjectEventArgs = Selsatia.Sollemex.Core.Contracts.Projects.ClosingProjectEventArgs;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels
{
    internal class CommissioningViewModel
    {
        /// <summary>
        /// Resolved on first access to Items, not at construction.
        /// </summary>
        private readonly Lazy<IObservableCollection<ICommissioningItemViewModel>> items;

        private readonly INavigationRequestPerformer navigationRequestPerformer;

        private readonly IQueueHandler queueHandler;
        private readonly IEventAggregator eventAggregator;
        private readonly IDevicePairService devicePairService;
        private readonly IViewController viewController;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly INavigationHistory navigationHistory;
        private readonly IDeviceAssignmentContext deviceAssignmentContext;
        /// <summary>
        /// Holds only the task of the latest enqueue, which GetAwaiter waits on; earlier tasks are
        /// replaced.
        /// </summary>
        private Task taskAwait;
        /// <summary>
        /// Holds only the subscriptions made by Initialize. The project open and closing
        /// subscriptions from the constructor are not stored here, so they outlive
        /// OnClosingProject.
        /// </summary>
        private readonly IList<IDisposable> subscriptions = new List<IDisposable>();
        /// <summary>
        /// Keeps the last non-null arguments from the GDS response event, which the queue-empty
        /// event reuses when it opens the detach dialog.
        /// </summary>
        private AppliedAllComponentStateChangesFromGdsResponseArgs appliedAllComponentStateChangesFromGdsResponseArgs;

        public CommissioningViewModel(
            IQueueHandler queueHandler,
            IViewController viewController,
            IEventAggregator eventAggregator,
            IDevicePairService devicePairService,
            INavigationRequestPerformer navigationRequestPerformer,
            ICurrentProjectProvider currentProjectProvider,
            INavigationHistory navigationHistory,
            IDeviceAssignmentContext deviceAssignmentContext,
            Lazy<IObservableCollection<ICommissioningItemViewModel>> commissioningViewModels)
        {
            items = commissioningViewModels;
            this.viewController = viewController;
            this.eventAggregator = eventAggregator;
            this.devicePairService = devicePairService;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.currentProjectProvider = currentProjectProvider;
            this.navigationHistory = navigationHistory;
            this.deviceAssignmentContext = deviceAssignmentContext;
            this.queueHandler = queueHandler;

            IsHintExpanded = true;

            // Can-execute turns false while the item is already in the queue, so this command
            // cannot enqueue the same item twice. The parameter must be an
            // ICommissioningItemViewModel or the cast throws.
            var command = new RelayCommand(
                async commissioningItem => await EnqueueItem(commissioningItem).ConfigureAwait(false),
                commissioningItem => !queueHandler.QueueItems.Contains((ICommissioningItemViewModel) commissioningItem));

            EnqueueCommand = new ConfigurableCommissioningOperationViewModel.ShowCommissioningPopupCommandDecorator(command, viewController);

            var openedProjectEvent = eventAggregator.GetEvent<OpenedProjectEvent>();
            // Uses the context current at construction, or a new default SynchronizationContext
            // when none is set.
            openedProjectEvent.SynchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();
            openedProjectEvent.Subscribe(OnOpenProject);

            var closingProjectEvent = eventAggregator.GetEvent<ClosingProjectEvent>();
            closingProjectEvent.SynchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();
            closingProjectEvent.Subscribe(OnClosingProject);

            // Subscribes the first set of events; OnOpenProject adds a fresh set each time a
            // project opens.
            Initialize();
        }

        public bool IsHintExpanded { get; set; }

        public string PrintIconResourceKey { get { return "SelsatiaIconGeneralPrint"; } }
        public string AppIconResourceKey { get { return "SelsatiaIconFunctionsVisualization"; } }

        /// <summary>
        /// False when the provider or the opened project is null.
        /// </summary>
        public bool IsSyriTro => currentProjectProvider?.GetCurrentOpenedProject()?.SyriTro ?? default;

        public ICommand EnqueueCommand { get; }

        public IObservableCollection<ICommissioningItemViewModel> Items => items.Value;

        /// <summary>
        /// Awaiting the view model waits on the latest enqueue task, or completes at once when none
        /// has started.
        /// </summary>
        public TaskAwaiter GetAwaiter() => taskAwait != null ? taskAwait.GetAwaiter() : Task.CompletedTask.GetAwaiter();

        public void NavigateToBuildingsView()
        {
            // History is reset first. Then the opened project view and the KNX container are
            // loaded into the same region, the container with the general buildings and devices
            // context and its breadcrumb name.
            navigationHistory.ResetHistory(false);
            var projectId = currentProjectProvider.GetCurrentProjectId();
            navigationRequestPerformer.PerformNavigation("OpenedProject", "MiddleRegion", projectId, false);
            navigationRequestPerformer.PerformNavigationWithParameters(ViewNames.KnxContainer, "MiddleRegion", null, false,
                new Dictionary<string, string>
                {
                    { "context", NavigationContextTags.GeneralBuildingsAndDevices },
                    { "breadcrumbname", Resources.Resources.KnxDevicesTileName }
                });
        }

        private void Initialize()
        {
            // Each subscription is kept so OnClosingProject can dispose it.
            subscriptions.Add(eventAggregator
                .GetEvent<AppliedAllComponentStateChangesFromGdsResponseEvent>()
                .Subscribe(ShowDetachDialog));

            subscriptions.Add(eventAggregator
                .GetEvent<CommissioningQueueEmptyEvent>()
                ?.Subscribe(() =>
                {
                    // Passing null keeps the arguments stored from the last GDS response.
                    ShowDetachDialog(null);
                }));

            subscriptions.Add(eventAggregator
                .GetEvent<CommissioningFinishedStatusEvent>()
                ?.Subscribe(args => { OnCommissioningFinishedStatusEvent(viewController); }));
        }

        private void OnOpenProject(OpenProjectEventArgs obj)
        {
            Initialize();
        }

        private Task EnqueueItem(object commissioningItem)
        {
            var task = Enqueue(commissioningItem);
            // Stored so that a later GetAwaiter call waits for this enqueue.
            taskAwait = task;
            return task;
        }

        private async Task Enqueue(object commissioningItem)
        {
            var commissioningItemViewModel = (ICommissioningItemViewModel)commissioningItem;
            var device = commissioningItemViewModel.GetModel<IPhysicalDeviceModel>();
            // The assignment context is created only for the pairing call and disposed right after
            // it returns.
            deviceAssignmentContext.Create();
            var result = await devicePairService.Execute(device, DevicePairContext.Commissioning).ConfigureAwait(false);
            deviceAssignmentContext.Dispose();
            // Only a Success result queues the item. A null result or any other value leaves the
            // item out of the queue, so the command stays executable for it.
            if (ResultEnum.Success.Equals(result?.Result))
            {
                await queueHandler.Enqueue(commissioningItemViewModel).ConfigureAwait(false);
            }
        }

        private void OnCommissioningFinishedStatusEvent(IViewController localViewController)
        {
            // The popup opens only while the commissioning window is already open; otherwise the
            // finished status is ignored here.
            if (localViewController.IsCommissioningWindowOpen)
            {
                localViewController.OpenCommissioningPopup();
            }
        }

        private void ShowDetachDialog(AppliedAllComponentStateChangesFromGdsResponseArgs value)
        {
            // A null value comes from the queue-empty subscription and keeps the previous
            // arguments.
            if (value != null)
            {
                appliedAllComponentStateChangesFromGdsResponseArgs = value;
            }

            // Nothing happens while the queue still has a current item. Otherwise the dialog opens
            // on the first configurable item only, with stored arguments that stay null until a
            // GDS response has arrived.
            if (queueHandler.CurrentItem == null)
            {
                var value1 = Items.OfType<IConfigurableCommissioningItemViewModel>().FirstOrDefault();
                value1?.OpenDetachDialogCommand.Execute(appliedAllComponentStateChangesFromGdsResponseArgs);
            }
        }

        private void OnClosingProject(ClosingProjectEventArgs obj)
        {
            // Disposes and then clears, so the next Initialize starts from an empty list.
            subscriptions.ForEach(s => s.Dispose());
            subscriptions.Clear();
        }

        /// <summary>
        /// Starts a device discovery for the model's IP address and keeps Spinning true until the
        /// timer ticks five seconds later.
        /// </summary>
        internal class DiscoverDeviceHandler : NotifyBindableBase, IDiscoverDeviceHandler
        {
            private readonly IDispatcherTimerWrapper dispatcherTimer;
            private readonly IPhysicalDeviceModel model;
            private readonly IDeviceDiscoveryService deviceDiscoveryService;

            public DiscoverDeviceHandler(IPhysicalDeviceModel model, IDeviceDiscoveryService discoveryService, IDispatcherTimerWrapper dispatcherTimerWrapper)
            {
                deviceDiscoveryService = discoveryService;
                dispatcherTimer = dispatcherTimerWrapper;
                this.model = model;
                SearchForDeviceCommand = new RelayCommand(SearchForDevice);
            }

            public ICommand SearchForDeviceCommand { get; }
            public bool Spinning
            {
                get => Get<bool>();
                private set => Set(value);
            }
            private void SearchForDevice(object obj)
            {
                if (!IPAddress.TryParse(model.IpConfiguration.IpAddress, out var address))
                {
                    address = IPAddress.Parse("0.0.0.0");
                }

                Spinning = true;
                deviceDiscoveryService.Discover(address);

                dispatcherTimer.Interval = new TimeSpan(0, 0, 5);
                // The handler is attached on each search and removed on the first tick, so the
                // timer acts as a single five-second timeout.
                dispatcherTimer.Tick += DispatcherTimerTick;
                dispatcherTimer.Start();
            }

            private void DispatcherTimerTick(object sender, EventArgs e)
            {
                Spinning = false;
                dispatcherTimer.Tick -= DispatcherTimerTick;
                dispatcherTimer.Stop();
            }
        }

        /// <summary>
        /// Picks the item view model factory by the major version of the device package's component
        /// state version. It falls back to the default factory when no keyed entry matches.
        /// </summary>
        internal class CommissioningOperationViewModelFactory : IViewModelCreatorAsync<IPhysicalDeviceModel, ICommissioningItemViewModel>
        {
            private readonly Func<IPhysicalDeviceModel, ICommissioningItemViewModel> createCommissioningViewModel;
            private readonly IConfigurableChannelProvider configurableChannelProvider;
            private readonly IProjectDevicePackageCollection devicePackageCollection;
            private readonly IIndex<int, Func<IPhysicalDeviceModel, ICommissioningItemViewModel>> index;

            public CommissioningOperationViewModelFactory(
                Func<IPhysicalDeviceModel, ICommissioningItemViewModel> createCommissioningViewModel,
                IConfigurableChannelProvider configurableChannelProvider,
                IProjectDevicePackageCollection devicePackageCollection,
                IIndex<int, Func<IPhysicalDeviceModel, ICommissioningItemViewModel>> index)
            {
                this.createCommissioningViewModel = createCommissioningViewModel;
                this.configurableChannelProvider = configurableChannelProvider;
                this.devicePackageCollection = devicePackageCollection;
                this.index = index;
            }

            public Task<ICommissioningItemViewModel> CreateAsync(IPhysicalDeviceModel model)
            {
                // Creation is synchronous; the result is only wrapped in a completed task.
                return Task.FromResult(Create(model));
            }

            private ICommissioningItemViewModel Create(IPhysicalDeviceModel model)
            {
                // A package with state version 2.1 looks up key 2. A missing package or version
                // yields new Version(), whose Major is 0, so key 0 is tried.
                if (index.TryGetValue(GetConfigurationVersion(model).Major, out var viewModelFactory))
                {
                    // A matching key whose factory is null returns null rather than falling back.
                    return viewModelFactory?.Invoke(model);
                }

                return createCommissioningViewModel?.Invoke(model);
            }

            private Version GetConfigurationVersion(IPhysicalDeviceModel device)
            {
                var package = devicePackageCollection[device.PackageId];
                var version = package?.GdsDeviceChannelComponentsStateVersion;
                return version ?? new Version();
            }

            private bool IsConfigurableDevice(IPhysicalDeviceModel physicalDeviceModel)
            {
                return configurableChannelProvider.GetChannel(physicalDeviceModel) != null;
            }
        }

        internal class CommissioningResultNotifier : ICommissioningResultNotifier
        {
            private readonly IAsyncResultNotifier resultNotifier;
            private readonly IEventAggregator eventAggregator;

            public CommissioningResultNotifier(IAsyncResultNotifier resultNotifier, IEventAggregator eventAggregator)
            {
                this.resultNotifier = resultNotifier;
                this.eventAggregator = eventAggregator;
            }

            public void Notify(IResult status)
            {
                // Each known level shows its message and then publishes a finished-status event
                // with the matching status, which the outer view model handles by reopening the
                // popup. A null status or any other level does nothing.
                switch (status?.Status)
                {
                    case ResultLevel.Success:
                        resultNotifier.Notify(Resources.Resources.DownloadSucceededMessage,
                            InfoMessageEventLevel.Success);
                        eventAggregator.GetEvent<CommissioningFinishedStatusEvent>().Publish(new CommissioningFinishedStatusEventArgs(CommissioningStatus.Success));
                        break;
                    case ResultLevel.Warning:
                        resultNotifier.Notify(Resources.Resources.DownloadWarningMessage,
                            InfoMessageEventLevel.Warning);
                        eventAggregator.GetEvent<CommissioningFinishedStatusEvent>().Publish(new CommissioningFinishedStatusEventArgs(CommissioningStatus.Warning));
                        break;
                    case ResultLevel.Error:
                        resultNotifier.Notify(Resources.Resources.CommissioningExceptionErrorMessage,
                            InfoMessageEventLevel.Error);
                        eventAggregator.GetEvent<CommissioningFinishedStatusEvent>().Publish(new CommissioningFinishedStatusEventArgs(CommissioningStatus.Error));
                        break;
                }
            }
        }
    }
}
