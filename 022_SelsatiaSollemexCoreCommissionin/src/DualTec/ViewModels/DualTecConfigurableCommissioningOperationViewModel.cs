/*
 * Drives one device's configurable commissioning entry in a tree. It pairs a lazily built inner
 * commissioning view model with a configurable operation model, and merges their running state,
 * results and errors into button visibility, progress text and a name-sorted child list that shows
 * only failed components. Almost all wiring happens in the constructor through property and
 * collection observers registered on this instance. Progress observers, connection observers and
 * the component state live tracker are rebuilt whenever the device id changes. StartCommissioning
 * resets progress and per-component error state, runs the inner commissioning, then folds its
 * errors and hint into this item and passes the result to the notification handler. Event
 * aggregator subscriptions feed time estimates and dispose the item when the project closes;
 * Dispose removes them again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.Models;
using Selsatia.Sollemex.Core.Commissioning.Models.Events;
using Selsatia.Sollemex.Core.Commissioning.ViewModels;
using Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Commissioning.DualTec.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.DualTec.Services;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Commissioning.Interfaces.Services;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;
using IResult = Selsatia.Sollemex.Core.Contracts.Commissioning.IResult;

namespace Selsatia.Sollemex.Core.Commissioning.DualTec.ViewModels
{
	internal class DualTecConfigurableCommissioningOperationViewModel
		: CommissioningItemViewModelBase,
		  IDualTecConfigurableCommissioningItemViewModel
	{
		private static readonly log4net.ILog Log =
			EnUsLogManager.GetLogger(typeof(
				DualTecConfigurableCommissioningComponentViewModel));

		private readonly ClosedProjectEvent closedProjectEvent;
		/// <summary>
		/// Observers on the current device's progress provider; StartProgressObservation disposes
		/// and replaces the whole set whenever the device id changes.
		/// </summary>
		private readonly List<IDisposable> currentDeviceProgressObserverList = new List<IDisposable>();

		private readonly AppliedAllComponentStateChangesFromGdsResponseEvent
			appliedAllComponentStateChangesFromGdsResponseEvent;

		private readonly IRemainingConfigurationtimeEstimator remainingConfigurationTimeEstimator;

		private readonly IConfigurableCommissioningDualTecComponentViewModelFactory
			configurableCommissioningComponentViewModelCreator;

		private readonly IComponentsConfigurationStateLiveTrackerFactory
			componentsConfigurationStateLiveTrackerFactory;

		/// <summary>
		/// Factory for the inner commissioning view model; CreateCommissioningItemViewModel throws
		/// if it is missing or returns null.
		/// </summary>
		private readonly Func<IPhysicalDeviceModel, ICommissioningItemViewModel> createCommissioningViewModel;

		private readonly IPhysicalDeviceModel physicalDeviceModel;
		private readonly ICommissioningProgressProviderFactory progressProvider;
		private readonly IDualTecDetachDialogViewModel dualTecDetachDialog;
		private readonly IDualTecCommissioningNotificationHandler dualTecCommissioningNotificationHandler;
		/// <summary>
		/// Created on first read of CommissioningViewModel; the constructor already reads it while
		/// registering the error list observer.
		/// </summary>
		private readonly Lazy<ICommissioningItemViewModel> commissioningViewModel;
		private readonly IViewController viewController;

		/// <summary>
		/// Built on the first read of Children, for example by StartCommissioning or the view.
		/// </summary>
		private readonly Lazy<IObservableCollection> children;

		/// <summary>
		/// Restarted by UpdateConnectionObserver for each device id change and disposed in Dispose.
		/// </summary>
		private IDisposable componentsConfigurationStateLiveTracker;
		private PropertyObserver<IStatefulDeviceConnection> connectionStateObserver;
		private PropertyObserver<IStatefulDeviceConnection> onlineStateObserver;
		/// <summary>
		/// Armed when a commissioning run starts; cleared when the detach dialog is evaluated as
		/// due, or when all running work has stopped, so the dialog opens at most once per run.
		/// </summary>
		private bool shouldShowDetachDialog;

		public DualTecConfigurableCommissioningOperationViewModel(
			ICommissioningItemFactory commissioningItemFactory,
			IViewController viewController,
			IConfigurableCommissioningDualTecComponentViewModelFactory
				configurableCommissioningComponentViewModelCreator,
			Func<IPhysicalDeviceModel, IDiscoverDeviceHandler> createDiscoveryHandler,
			IComponentsConfigurationStateLiveTrackerFactory componentsConfigurationStateLiveTrackerFactory,
			IEventAggregator eventAggregator,
			IRemainingConfigurationtimeEstimator configurationTimeEstimator,
			Func<IPhysicalDeviceModel, ICommissioningItemViewModel> createCommissioningViewModel,
			IPhysicalDeviceModel physicalDeviceModel,
			IStatefulConnectionPool connectionPool,
			Func<IPhysicalDeviceModel, IDeviceBackupAvailabilityService> createDeviceBackupAvailabilityService,
			IDualTecCommissioningMode commissioningMode,
			IFeatureService featureService,
			ICommissioningProgressProviderFactory progressProvider,
			IDualTecDetachDialogViewModel dualTecDetachDialog,
			IDualTecCommissioningNotificationHandler dualTecCommissioningNotificationHandler)
			: base(physicalDeviceModel, connectionPool, createDeviceBackupAvailabilityService, featureService)
		{
			this.viewController = viewController;
			this.configurableCommissioningComponentViewModelCreator =
				configurableCommissioningComponentViewModelCreator;
			this.createCommissioningViewModel = createCommissioningViewModel;
			this.physicalDeviceModel = physicalDeviceModel;
			this.progressProvider = progressProvider;
			this.dualTecDetachDialog = dualTecDetachDialog;
			this.dualTecCommissioningNotificationHandler = dualTecCommissioningNotificationHandler;

			// Empty until something assigns an estimate text.
			ConfigurationTimeEstimate = string.Empty;

			remainingConfigurationTimeEstimator = configurationTimeEstimator;
			CurrentConfigurationEstimation = new ConfigurationEstimation();

			commissioningViewModel = new Lazy<ICommissioningItemViewModel>(
				() => { return CreateCommissioningItemViewModel(physicalDeviceModel); }
			);

			// Null when no item factory is supplied; the observers registered below read Model
			// directly.
			Model = commissioningItemFactory?.CreateConfigurableCommissioningItem(physicalDeviceModel);
			this.componentsConfigurationStateLiveTrackerFactory =
				componentsConfigurationStateLiveTrackerFactory;

			// Uses the base class PhysicalDeviceModel property, not the constructor argument, to
			// build the discovery handler.
			DiscoverDeviceHandler = createDiscoveryHandler?.Invoke(PhysicalDeviceModel);

			// Executing this command always throws NotSupportedException, so configuration of this
			// item cannot be aborted from the view.
			AbortConfigurationCommand = new RelayCommand(
				_ => { throw new NotSupportedException("selsatia one configuration can not be stopped"); },
				false);

			// Keeps EnableAbortingButton in step with the model's configuring status.
			PropertyObserverFactory.CreateStatic(
					Model,
					() => Model.ConfiguringStatus,
					OnModelConfigurationStatusChanged)
				.Register(this);

			// Starts an authorization check on the current connection and discards the returned
			// value; the decorator reopens the commissioning popup if it was open before.
			UnlockDeviceCommand = new ShowCommissioningPopupCommandDecorator(
				new RelayCommand(_ =>
				{
					GetConnection()?.CheckAuthorizationAsync(true);
				},
					false),
				viewController
			);

			OpenDetachDialogCommand = new RelayCommand(
				_ => { EvaluateOpenDetachDialog(); },
				false);

			// Reading CommissioningViewModel here creates the inner view model; any change to its
			// error list rebuilds this item's result list.
			new CollectionObserverFactory()
				.Observe(CommissioningViewModel?.ErrorResultList)
				.OnChangeDo(RefreshResultList)
				.Register(this);

			// Only Add and Reset changes of the model results are acted on; see
			// OnConfigurationResultsChanges.
			new CollectionObserverFactory()
				.Observe(Model.Results)
				.OnChangeDo(OnConfigurationResultsChanges)
				.Register(this);

			// Status and IsRunning changes both go through OnConfigurableModelStatusChanged, so
			// the warning state and hint are recomputed when either one moves.
			PropertyObserverFactory.CreateStatic(
					Model, "Status", OnConfigurableModelStatusChanged)
				.Register(this);

			PropertyObserverFactory.CreateStatic(Model, "IsRunning", OnConfigurableModelStatusChanged)
				.Register(this);

			// Re-raises this view model's IsRunning notification whenever the model's IsRunning
			// changes.
			PropertyObserverFactory.CreateStatic(
					Model, "IsRunning",
					_ => { RaisePropertyChanged(nameof(IsRunning)); })
				.Register(this);

			AttachIsTreeItemExpandedHandling();

			// A visible commissioning button means no work is running, so the progress state text
			// is cleared.
			PropertyObserverFactory.CreateStatic(
					this,
					() => ShowCommissioningButton,
					(DualTecConfigurableCommissioningOperationViewModel vm) =>
					{
						if(vm.ShowCommissioningButton)
						{
							ConfigurationProcessState = string.Empty;
						}
					})
				.Register(this);

			children = new Lazy<IObservableCollection>(InitChildren);

			ObserveConnectionAndCommissioningActionsForCanStartCommissioningButtonVisibility();

			// Either or both events can be missing when no event aggregator is injected; every
			// later use is null-guarded.
			appliedAllComponentStateChangesFromGdsResponseEvent =
				eventAggregator?.GetEvent<AppliedAllComponentStateChangesFromGdsResponseEvent>();

			if(appliedAllComponentStateChangesFromGdsResponseEvent != null)
			{
				// Uses the constructing thread's context, or a plain default context when that
				// thread has none.
				appliedAllComponentStateChangesFromGdsResponseEvent.SynchronizationContext =
					SynchronizationContext.Current ?? new SynchronizationContext();
				appliedAllComponentStateChangesFromGdsResponseEvent.Subscribe(
					OnAllComponentStateChangesApplied);
			}

			// Closing the project disposes this view model through OnCloseProject.
			closedProjectEvent = eventAggregator?.GetEvent<ClosedProjectEvent>();
			closedProjectEvent?.Subscribe(OnCloseProject);

			// Placeholder text, shown until an estimate arrives or the commissioning button
			// becomes visible.
			ConfigurationProcessState = "unknown";

			// By default dual-tec components are connected to a gateway and do not have an expander
			// containing connected components. A notification is triggered after loading, if the dual-tec components
			// are local and hence the expander should be visible directly.
			AsyncProperty.Load(
				LoadConfigurationMode(commissioningMode),
				false,
				isDualTec => { IsTreeItemExpanderExpanded = !isDualTec; });

			PropertyObserverFactory.CreateStatic(
					physicalDeviceModel,
					nameof(physicalDeviceModel.EntityName),
					_ => { RaisePropertyChanged(nameof(Name)); })
				.Register(this);

			// A new device id means a new connection, so the connection observers and the live
			// tracker are rebuilt.
			PropertyObserverFactory.CreateStatic(
					physicalDeviceModel,
					nameof(physicalDeviceModel.DeviceId),
					OnConnectionChanged,
					true)
				.Register(this);

			// ConfigurationIsRunning mirrors the model, and UpdateIsRunning reads it.
			PropertyObserverFactory.CreateStatic(
					Model,
					nameof(Model.IsRunning),
					configurationOperation =>
					{
						ConfigurationIsRunning = configurationOperation.IsRunning;
					},
					true)
				.Register(this);

			// Errors appearing or clearing changes whether the children should be expanded.
			PropertyObserverFactory.CreateStatic(
					this,
					nameof(HasErrorsOrWarnings),
					_ =>
					{
						HideChildren();
					},
					true)
				.Register(this);

			// CommissioningIsRunning depends on both the inner view model and the model, so both
			// IsRunning sources call UpdateIsRunning.
			PropertyObserverFactory.CreateStatic(
					CommissioningViewModel,
					nameof(CommissioningViewModel.IsRunning),
					_ =>
					{
						UpdateIsRunning();
					},
					true)
				.Register(this);

			PropertyObserverFactory.CreateStatic(
					Model,
					nameof(Model.IsRunning),
					_ =>
					{
						UpdateIsRunning();
					},
					true)
				.Register(this);

			// HideDeleteApplicationData receives the availability result of the
			// DeleteApplicationData feature once the task completes.
			AsyncProperty.Load(featureService.IsFeatureAvailable(PhysicalDeviceModel,
					FeatureEnum.DeleteApplicationData),
				false,
				hideAppDataReset => { HideDeleteApplicationData = hideAppDataReset; });

			// Progress values come from a provider keyed by device id, so the observers move to
			// the new provider.
			PropertyObserverFactory.CreateStatic(
					PhysicalDeviceModel,
					nameof(PhysicalDeviceModel.DeviceId),
					_ =>
					{
						StartProgressObservation();
					},
					true)
				.Register(this);

			// A device change clears any finished indication left from the previous device.
			PropertyObserverFactory.CreateStatic(
					PhysicalDeviceModel,
					nameof(PhysicalDeviceModel.DeviceId),
					_ =>
					{
						ShowFinished = false;
					},
					false)
				.Register(this);

			// ShowFinished follows the handler's success flag after commissioning.
			PropertyObserverFactory.CreateStatic(
					this.dualTecCommissioningNotificationHandler,
					nameof(this.dualTecCommissioningNotificationHandler.CommissioningSuccessful),
					_ =>
					{
						ShowFinished = this.dualTecCommissioningNotificationHandler.CommissioningSuccessful;
					},
					false)
				.Register(this);
		}


		/// <summary>
		/// Mirror of Model.IsRunning, set by the constructor's observer.
		/// </summary>
		public bool ConfigurationIsRunning
		{
			get => Get<bool>();
			set => Set(value);
		}

		public bool HideDeleteApplicationData
		{
			get => Get<bool>();
			private set => Set(value);
		}

		public double OverallProgress
		{
			get => Get<double>();
			private set => Set(value);
		}

		public double StepProgress
		{
			get => Get<double>();
			private set => Set(value);
		}

		public string OverallProgressText
		{
			get => Get<string>();
			private set => Set(value);
		}

		public string StepProgressText
		{
			get => Get<string>();
			private set => Set(value);
		}

		/// <summary>
		/// True while either the inner commissioning or the configuration is running; only
		/// UpdateIsRunning sets it from that combination.
		/// </summary>
		public bool CommissioningIsRunning
		{
			get => Get<bool>();
			set => Set(value);
		}

		public IDiscoverDeviceHandler DiscoverDeviceHandler { get; }

		public ICommissioningItemViewModel CommissioningViewModel => commissioningViewModel.Value;

		public ICommand AbortConfigurationCommand { get; }
		public ICommand UnlockDeviceCommand { get; }
		public ICommand OpenDetachDialogCommand { get; }
		public string IconResource => CommissioningViewModel.IconResource;
		public IConfigurableCommissioningOperation Model { get; }
		public IObservableCollection Children => children.Value;

		/// <summary>
		/// The status is shown for any configuring status other than None.
		/// </summary>
		public bool ShowConfiguringStatus => !Model.ConfiguringStatus.Equals(ConfigurationStatesEnum.None);

		public bool ShowExpander => false;

		public bool EnableAbortingButton
		{
			get => Get<bool>();
			set => Set(value);
		}

		public string ConfigurationTimeEstimate
		{
			get => Get<string>();
			set => Set(value);
		}

		public string ConfigurationProcessState
		{
			get => Get<string>();
			set => Set(value);
		}

		public bool ShowConfigurationTimeEstimate
		{
			get => Get<bool>();
			set => Set(value);
		}

		public bool IsTreeItemExpanderExpanded
		{
			get => Get<bool>();
			set => Set(value);
		}

		/// <summary>
		/// The inverse of the provider's CurrentStepShowInternalProgress flag.
		/// </summary>
		public bool NoInternalProgress
		{
			get => Get<bool>();
			set => Set(value);
		}

		public bool ShowFinished
		{
			get => Get<bool>();
			set => Set(value);
		}

		public bool IsTreeItemSelected { get; set; }

		/// <summary>
		/// Last estimate received from the remaining time estimator; SetConfigurationProcessState
		/// replaces it.
		/// </summary>
		internal ConfigurationEstimation CurrentConfigurationEstimation { get; set; }

		public string AlternateText { get; } = Resources.Resources.DoNotDisconnectPower;

		public bool IsSelectable { get; } = true;

		/// <summary>
		/// Releases the connection state observer, the live tracker and both event subscriptions,
		/// after the base class has disposed.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			connectionStateObserver?.Dispose();

			componentsConfigurationStateLiveTracker?.Dispose();

			appliedAllComponentStateChangesFromGdsResponseEvent?.Unsubscribe(OnAllComponentStateChangesApplied);
			closedProjectEvent?.Unsubscribe(OnCloseProject);
		}

		/// <summary>
		/// Order matters: progress groups, the error flag and the model status are reset before the
		/// run, so results from the previous run do not leak into this one.
		/// </summary>
		public Task<ResultLevel> StartCommissioning()
		{
			ResetProgressGroups();
			HasErrorsOrWarnings = false;
			Model.ResetOverallStatus();

			// Only components with Configure set are cleared. Reading Children creates the child
			// collection if needed; a null collection falls back to an empty list.
			foreach (IConfigurableCommissioningComponentViewModel comp in
			         Children?.OfType<IConfigurableCommissioningComponentViewModel>()
				         .Where(comp => comp.Model.Configure)
				         .ToList() ??
			         new List<IConfigurableCommissioningComponentViewModel>())
			{
				comp.LocalizedCurrentConfigurationState = string.Empty;
				comp.ShowErrorIcon = false;
			}

			return StartCommissioningAndApplyResults();
		}

		/// <summary>
		/// Only recomputes the model's overall status; nothing asynchronous runs, so a completed
		/// task is returned.
		/// </summary>
		public Task TriggerConfiguration()
		{
			Model.UpdateOverallStatus();

			return Task.CompletedTask;
		}

		/// <summary>
		/// The dialog is due only when the inner commissioning has finished while the configuration
		/// is still running. The flag is cleared before awaiting, so repeated executions while the
		/// dialog is open do not show it again.
		/// </summary>
		private async void EvaluateOpenDetachDialog()
		{
			if(shouldShowDetachDialog &&
			   !CommissioningViewModel.IsRunning &&
			   Model.IsRunning)
			{
				shouldShowDetachDialog = false;
				// The popup state is read before the dialog runs so the popup can be reopened
				// after the dialog closes.
				bool wasCommissioningWindowOpen = viewController.IsCommissioningWindowOpen;

				await dualTecDetachDialog
					.ShowIfNecessary()
					.ConfigureAwait(false);

				if(wasCommissioningWindowOpen)
				{
					viewController.OpenCommissioningPopup();
				}
			}
		}

		private void ResetProgressGroups()
		{
			// Without a device id there is no progress provider to reset.
			if(DeviceIsAssigned())
			{
				progressProvider
					.GetOrCreate(physicalDeviceModel.DeviceId)
					.Reset();
			}
		}

		private bool DeviceIsAssigned()
		{
			return !string.IsNullOrEmpty(physicalDeviceModel?.DeviceId);
		}

		private void StartProgressObservation()
		{
			// Old observers must be disposed first, or the previous device's provider would keep
			// writing into these properties.
			currentDeviceProgressObserverList.ForEach(x => { x.Dispose(); });
			currentDeviceProgressObserverList.Clear();

			if(DeviceIsAssigned())
			{
				// Each observer copies one provider value into a bindable property: overall and
				// step progress, the inverted internal progress flag, and the group and step
				// descriptions.
				currentDeviceProgressObserverList.Add(
					PropertyObserverFactory.CreateStatic(
						progressProvider.GetOrCreate(physicalDeviceModel?.DeviceId),
						nameof(ICommissioningProgressProvider.Progress),
						publisher => { OverallProgress = publisher.Progress; }, true));

				currentDeviceProgressObserverList.Add(
					PropertyObserverFactory.CreateStatic(
						progressProvider.GetOrCreate(physicalDeviceModel?.DeviceId),
						nameof(ICommissioningProgressProvider.CurrentStepProgress),
						publisher => { StepProgress = publisher.CurrentStepProgress; }, true));

				currentDeviceProgressObserverList.Add(
					PropertyObserverFactory.CreateStatic(
						progressProvider.GetOrCreate(physicalDeviceModel?.DeviceId),
						nameof(ICommissioningProgressProvider.CurrentStepShowInternalProgress),
						publisher => { NoInternalProgress = !publisher.CurrentStepShowInternalProgress; },
						true));

				currentDeviceProgressObserverList.Add(
					PropertyObserverFactory.CreateStatic(
						progressProvider.GetOrCreate(physicalDeviceModel?.DeviceId),
						nameof(ICommissioningProgressProvider.CurrentGroupDescription),
						publisher => { OverallProgressText = publisher.CurrentGroupDescription; }, true));

				currentDeviceProgressObserverList.Add(
					PropertyObserverFactory.CreateStatic(
						progressProvider.GetOrCreate(physicalDeviceModel?.DeviceId),
						nameof(ICommissioningProgressProvider.CurrentGroupStepDescription),
						publisher => { StepProgressText = publisher.CurrentGroupStepDescription; }, true));
			}
		}

		private async Task<ResultLevel> StartCommissioningAndApplyResults()
		{
			// Arming the flag here lets OpenDetachDialogCommand show the dialog once the inner run
			// ends while configuration continues.
			shouldShowDetachDialog = true;
			dualTecCommissioningNotificationHandler.SetCommissioningActive();
			ResultLevel result = await CommissioningViewModel.StartCommissioning().ConfigureAwait(false);
			// OR keeps errors already found by configuration; the inner hint is used only when no
			// hint is set yet.
			HasErrorsOrWarnings |= CommissioningViewModel.HasErrorsOrWarnings;
			HintMessage = string.IsNullOrEmpty(HintMessage) ? CommissioningViewModel.HintMessage : HintMessage;

			dualTecCommissioningNotificationHandler.HandleCommissioningResult(result);

			return result;
		}

		/// <summary>
		/// The expander state is recomputed whenever this item or the inner view model starts or
		/// stops running.
		/// </summary>
		private void AttachIsTreeItemExpandedHandling()
		{
			PropertyObserverFactory
				.CreateStatic(this, nameof(IsRunning),
					(DualTecConfigurableCommissioningOperationViewModel viewModel) =>
					{
						HideChildren();
					}, true)
				.Register(this);

			PropertyObserverFactory
				.CreateStatic(
					CommissioningViewModel,
					nameof(CommissioningViewModel.IsRunning),
					(ICommissioningItemViewModel viewModel) => { HideChildren(); },
					true)
				.Register(this);
		}

		/// <summary>
		/// Reacts only to the change from running to idle. For example, when the inner run ends
		/// while configuration still runs, CommissioningIsRunning stays true and nothing is reset
		/// until the configuration also ends.
		/// </summary>
		private void UpdateIsRunning()
		{
			bool oldIsRunning = CommissioningIsRunning;
			CommissioningIsRunning = CommissioningViewModel.IsRunning || ConfigurationIsRunning;

			if(oldIsRunning &&
			   !CommissioningIsRunning)
			{
				// ensure that the progress of all items is reseted to 0%
				progressProvider
					?.GetOrCreate(physicalDeviceModel?.DeviceId)
					?.Reset();

				SetShowCommissioningButton();

				// Disarms the detach dialog once nothing is running.
				shouldShowDetachDialog = false;
			}
		}

		/// <summary>
		/// Items that are not component view models always pass; components are listed only while
		/// ShowErrorIcon is set.
		/// </summary>
		private bool Filter(object obj)
		{
			return !(obj is IConfigurableCommissioningComponentViewModel comp) ||
			       comp.ShowErrorIcon;
		}

		private ICommissioningItemViewModel CreateCommissioningItemViewModel(IPhysicalDeviceModel deviceModel)
		{
			ICommissioningItemViewModel commissioningItemViewModel = createCommissioningViewModel?.Invoke(
				deviceModel);

			// Runs inside the lazy factory: SetShowCommissioningButton checks IsValueCreated
			// before reading CommissioningViewModel, so the lazy value is not read while it is
			// still being created.
			if(commissioningItemViewModel != null)
			{
				SetShowCommissioningButton();
				// Notifications are suppressed on the inner view model.
				commissioningItemViewModel.SuppressNotification = true;
				PropertyObserverFactory
					.CreateStatic(commissioningItemViewModel,
						nameof(ICommissioningItemViewModel.IsRunning),
						_ => { SetShowCommissioningButton(); },
						false)
					.Register(this);
				return commissioningItemViewModel;
			}

			// Thrown when the factory delegate is missing or returns null.
			throw new ArgumentException($"Failed to create commissioning view model for '{deviceModel?.EntityName}'.");
		}

		private void OnCloseProject(SelsatiaEventArgs obj)
		{
			Dispose();
		}

		private void OnAllComponentStateChangesApplied(AppliedAllComponentStateChangesFromGdsResponseArgs arg)
		{
			// Without components there is nothing to estimate, and the process state text keeps
			// its previous value.
			if(Model?.ConfigurableCommissioningComponents == null)
			{
				return;
			}

			// The estimator gets the package id, the finished and total counts from the event, and
			// a snapshot array of the current components.
			ConfigurationEstimation result = remainingConfigurationTimeEstimator.Estimate(
				PhysicalDeviceModel?.PackageId,
				arg.FinishedConfigurationCount,
				arg.TotalAmountOfInvolvedComponents,
				Model.ConfigurableCommissioningComponents.ToArray());

			Log.Debug($"Got new estimation {result}");

			SetConfigurationProcessState(result);
		}

		/// <summary>
		/// The text shows the components done and the component count of the estimate, formatted
		/// through the resource string.
		/// </summary>
		private void SetConfigurationProcessState(ConfigurationEstimation value)
		{
			CurrentConfigurationEstimation = value;
			ConfigurationProcessState = string.Format(Resources.Resources.SyriTroConfigurationProcessState,
				CurrentConfigurationEstimation.ComponentsDone,
				CurrentConfigurationEstimation.ComponentCount);
		}

		private IObservableCollection InitChildren()
		{
			// One component view model is created per model component by the injected factory.
			IObservableCollection<IConfigurableCommissioningComponentViewModel> componentVMs =
				configurableCommissioningComponentViewModelCreator.Create(Model
					.ConfigurableCommissioningComponents);

			// Sorting and filtering are set on the default view, which WPF bindings to this
			// collection use; the returned collection itself stays unsorted and unfiltered.
			ListCollectionView collectionView =
				(ListCollectionView)CollectionViewSource.GetDefaultView(componentVMs);

			if(collectionView != null)
			{
				collectionView.SortDescriptions.Clear();
				const string sortPropertyName = nameof(IConfigurableCommissioningComponentViewModel.Name);
				collectionView.SortDescriptions.Add(
					new SortDescription(sortPropertyName, ListSortDirection.Ascending));
				// Live sorting and filtering re-evaluate items when Name or ShowErrorIcon change,
				// without rebuilding the view.
				collectionView.IsLiveSorting = true;
				collectionView.IsLiveFiltering = true;
				collectionView.LiveSortingProperties.Add(sortPropertyName);
				collectionView.LiveFilteringProperties.Add(
					nameof(IConfigurableCommissioningComponentViewModel.ShowErrorIcon));
				collectionView.Filter = Filter;
			}

			return componentVMs;
		}

		/// <summary>
		/// Commissioning can start only when the connection is readable, the inner view model is
		/// not yet created or not running, and the model, if present, is not running.
		/// </summary>
		private bool CanStartCommissioningAndConfiguring()
		{
			bool result = true;
			result &= IsDeviceConnectionReadyForCommissioning();
			result &= !commissioningViewModel.IsValueCreated || !(CommissioningViewModel?.IsRunning ?? false);

			if(Model != null)
			{
				result &= !Model.IsRunning;
			}

			return result;
		}

		private bool IsDeviceConnectionReadyForCommissioning()
		{
			return GetConnection()?.IsReadable ?? false;
		}

		/// <summary>
		/// The button also shows when no device is assigned. The search button shows only when a
		/// device id is set, its connection reports offline, and nothing is running.
		/// </summary>
		private void SetShowCommissioningButton()
		{
			ShowCommissioningButton = CanStartCommissioningAndConfiguring() || !DeviceIsAssigned();
			ShowSearchButton = NeedToSearchDevice();
			HideChildren();
		}

		private bool NeedToSearchDevice()
		{
			return !string.IsNullOrEmpty(PhysicalDeviceModel?.DeviceId) &&
			       (GetConnection()?.IsOffline ?? false) &&
			       !CommissioningIsRunning;
		}

		private void OnModelConfigurationStatusChanged(IConfigurableCommissioningOperation changedModel)
		{
			// Aborting is enabled only while the status is ConfigurationCurrentlyRunning.
			EnableAbortingButton =
				Model.ConfiguringStatus == ConfigurationStatesEnum.ConfigurationCurrentlyRunning;
		}

		private void OnConnectionChanged(IPhysicalDeviceModel obj)
		{
			UpdateConnectionObserver();
		}

		private void ObserveConnectionAndCommissioningActionsForCanStartCommissioningButtonVisibility()
		{
			// Model.IsRunning changes also re-evaluate button visibility.
			PropertyObserverFactory
				.CreateStatic(Model, () => Model.IsRunning,
					_ => { SetShowCommissioningButton(); }, true)
				.Register(this);
		}

		private void UpdateConnectionObserver()
		{
			// Both connection observers are swapped for observers on the connection returned now,
			// so the button follows the current device's state and offline changes.
			connectionStateObserver?.Dispose();
			connectionStateObserver =
				PropertyObserverFactory
					.CreateStatic(GetConnection(),
						nameof(IStatefulDeviceConnection.State),
						_ => { SetShowCommissioningButton(); },
						true);

			onlineStateObserver?.Dispose();
			onlineStateObserver = PropertyObserverFactory.CreateStatic(GetConnection(),
				nameof(IStatefulDeviceConnection.IsOffline),
				_ => { SetShowCommissioningButton(); },
				true);
			
			// The live tracker is restarted for the current components and device; it stays null
			// when the factory is missing or its Create returns null.
			componentsConfigurationStateLiveTracker?.Dispose();
			componentsConfigurationStateLiveTracker =
				componentsConfigurationStateLiveTrackerFactory?
					.Create(Model?.ConfigurableCommissioningComponents, PhysicalDeviceModel, dualTecCommissioningNotificationHandler)?
					.Start();
		}

		private void OnConfigurationResultsChanges(NotifyCollectionChangedEventArgs obj)
		{
			// Added results are appended to the error list. A Reset rebuilds the list from the
			// inner commissioning errors only; Remove, Replace and Move are ignored.
			switch(obj.Action)
			{
			case NotifyCollectionChangedAction.Add:
			{
				AddToErrorList(obj.NewItems?.OfType<IResult>());
				break;
			}
			case NotifyCollectionChangedAction.Reset:
				ResetConfigurationResultsButKeepCommissioningErrors();
				break;
			}
		}

		private void ResetConfigurationResultsButKeepCommissioningErrors()
		{
			RefreshResultList(CommissioningViewModel.ErrorResultList);
		}

		private void OnConfigurableModelStatusChanged(IConfigurableCommissioningOperation item)
		{
			OnModelStatusChanged(item);

			// A warning means one side reports ErrorCanNotBeRepaired while the other is not
			// ErrorCanNotBeRepairedAutomatically. Example: inner status ErrorCanNotBeRepaired and
			// model status null gives true, because null never equals
			// ErrorCanNotBeRepairedAutomatically.
			IsWarning =
				(ResultLevel.ErrorCanNotBeRepaired.Equals(CommissioningViewModel?.CommissioningStatus) &&
				 !ResultLevel.ErrorCanNotBeRepairedAutomatically.Equals(Model.Status?.Status)) ||
				(ResultLevel.ErrorCanNotBeRepaired.Equals(Model.Status?.Status) &&
				 !ResultLevel.ErrorCanNotBeRepairedAutomatically.Equals(CommissioningViewModel?.CommissioningStatus));

			// Only ORed in, so once set the flag stays until StartCommissioning clears it.
			HasErrorsOrWarnings |= !item.IsRunning && IsWarning;

			if(HasErrorsOrWarnings)
			{
				// A warning picks the warning hint; any other error state picks the error hint.
				// Inner errors and model results are then added together.
				HintMessage = IsWarning
					? Resources.Resources.CommissioningWarningHint
					: Resources.Resources.CommissioningErrorHint;
				AddToErrorList(CommissioningViewModel?.ErrorResultList.Concat(Model.Results));
			}
		}

		private Task<bool> LoadConfigurationMode(IDualTecCommissioningMode commissioningMode)
		{
			// True means dual-tec mode; the constructor collapses the expander in that case.
			return commissioningMode.GetDualTecMode(PhysicalDeviceModel);
		}

		private void HideChildren()
		{
			// The children are expanded only when errors or warnings exist and neither this item
			// nor the inner view model is running. Short-circuiting skips reading
			// CommissioningViewModel while either earlier condition fails.
			LoadIsTreeItemExpanderExpanded(HasErrorsOrWarnings && !IsRunning && !CommissioningViewModel.IsRunning);
		}

		private void LoadIsTreeItemExpanderExpanded(bool expandTreeViewChildren)
		{
			IsTreeItemExpanderExpanded = expandTreeViewChildren;
		}

		/// <summary>
		/// Builds the child collection for InitChildren from the operation's component collection.
		/// </summary>
		internal class ConfigurableCommissioningDualTecComponentViewModelFactory
			: IConfigurableCommissioningDualTecComponentViewModelFactory,
			  IConfigurableCommissioningComponentViewModelFactory
		{
			private readonly Func<IConfigurableCommissioningComponent, IDualTecConfigurableCommissioningComponentViewModel> createViewModel;

			public ConfigurableCommissioningDualTecComponentViewModelFactory(
				Func<IConfigurableCommissioningComponent, IDualTecConfigurableCommissioningComponentViewModel> createViewModel)
			{
				this.createViewModel = createViewModel;
			}

			public IObservableCollection<IConfigurableCommissioningComponentViewModel> Create(
				IObservableCollection<IConfigurableCommissioningComponent> configurableCommissioningComponents)
			{
				// Each component gets a view model from the injected delegate; the first two
				// lambdas map a view model to its Model and a component to itself.
				return new SelsatiaSyncedObservableCollection<IConfigurableCommissioningComponent,
					IConfigurableCommissioningComponentViewModel>(
					viewModel => viewModel.Model,
					item => item,
					createViewModel,
					configurableCommissioningComponents);
			}
		}

		/// <summary>
		/// Wraps a command so the commissioning popup is reopened after it runs; CanExecute and
		/// CanExecuteChanged pass straight through to the wrapped command.
		/// </summary>
		private class ShowCommissioningPopupCommandDecorator : ICommand
		{
			private readonly ICommand decoratedCommand;
			private readonly IViewController viewController;

			public ShowCommissioningPopupCommandDecorator(ICommand command, IViewController viewController)
			{
				this.viewController = viewController;
				decoratedCommand = command;
			}

			public event EventHandler CanExecuteChanged
			{
				add => decoratedCommand.CanExecuteChanged += value;
				remove => decoratedCommand.CanExecuteChanged -= value;
			}

			public bool CanExecute(object parameter)
			{
				return decoratedCommand.CanExecute(parameter);
			}

			public void Execute(object parameter)
			{
				// reopen popup if was open
				bool wasCommissioningWindowOpen = viewController.IsCommissioningWindowOpen;
				// The popup state was captured before this call, so a popup that was open
				// beforehand is reopened afterwards.
				decoratedCommand.Execute(parameter);
				if(wasCommissioningWindowOpen)
				{
					viewController?.OpenCommissioningPopup();
				}
			}
		}
	} // class
} // namespace
