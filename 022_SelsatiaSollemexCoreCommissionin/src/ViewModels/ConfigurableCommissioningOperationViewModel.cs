/*
 * Presents one physical device in the commissioning tree as a configurable operation: it wraps the
 * device's configurable commissioning model, exposes one child view model per configurable
 * component, sorted by name, and hands the device's own commissioning to an inner item view model.
 * Property and collection observers registered on this instance keep derived state current: button
 * visibility from the connection and running flags, NeedsConfiguration from the components, and
 * the time estimate from the components checked for configuration. Events from the aggregator
 * supply progress estimates and repository changes, and closing the project disposes the instance,
 * which unsubscribes them again. The connection observer and the live tracker are rebuilt whenever
 * the device's DeviceId changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using log4net;
using Prism.Events;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.Interfaces.Services;
using Selsatia.Sollemex.Core.Commissioning.Models;
using Selsatia.Sollemex.Core.Commissioning.Models.Events;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using static Selsatia.Sollemex.Core.Contracts.Components.ComponentChangedEvent;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using IResult = Selsatia.Sollemex.Core.Contracts.Commissioning.IResult;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels
{
	internal partial class ConfigurableCommissioningOperationViewModel : CommissioningItemViewModelBase, IConfigurableCommissioningItemViewModel
	{
		private readonly Func<IDialogBase> messageDialogCreator;
		private readonly ClosedProjectEvent closedProjectEvent;
		private readonly AppliedAllComponentStateChangesFromGdsResponseEvent appliedAllComponentStateChangesFromGdsResponseEvent;
		private readonly IRemainingConfigurationtimeEstimator remainingConfigurationtimeEstimator;
		private readonly ChangedComponentEvent componentChangedEvent;
		private readonly IViewController viewController;
		private readonly IRepositoryFactory repositoryFactory;
		private readonly IComponentsConfigurationStateLiveTrackerFactory componentsConfigurationStateLiveTrackerFactory;
		private readonly Func<IPhysicalDeviceModel, ICommissioningItemViewModel> createCommissioningViewModel;
		/// <summary>
		/// Created on first read of CommissioningViewModel; the collection observer set up in the
		/// constructor already reads it, so in practice it exists once construction finishes.
		/// </summary>
		private readonly Lazy<ICommissioningItemViewModel> commissioningViewModel;
		/// <summary>
		/// Started tracker for the current device and its components; replaced and disposed on each
		/// DeviceId change and on Dispose.
		/// </summary>
		private IDisposable componentsConfigurationStateLiveTracker;
		/// <summary>
		/// Set when commissioning is started.
		/// </summary>
		private bool showDetachDialog;
		/// <summary>
		/// Watches the State of the connection in use for the current DeviceId; replaced, not added
		/// to, when that connection changes.
		/// </summary>
		private PropertyObserver<IStatefulDeviceConnection> connectionStateObserver;
		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ConfigurableCommissioningOperationViewModel));

		public bool IsSelectable { get; } = true;

		public ConfigurableCommissioningOperationViewModel(ICommissioningItemFactory commissioningItemFactory,
			IViewController viewController,
			IConfigurableCommissioningComponentViewModelFactory configurableCommissioningComponentViewModelCreator,
			Func<IPhysicalDeviceModel, IDiscoverDeviceHandler> createDiscoveryHandler,
			IComponentsConfigurationStateLiveTrackerFactory componentsConfigurationStateLiveTrackerFactory,
			IEventAggregator eventAggregator,
			Func<IDialogBase> messageDialogCreator,
			IRemainingConfigurationtimeEstimator configurationTimeEstimator,
			IRepositoryFactory repositoryFactory,
			Func<IPhysicalDeviceModel, ICommissioningItemViewModel> createCommissioningViewModel,
			IPhysicalDeviceModel physicalDeviceModel,
			IStatefulConnectionPool connectionPool,
			Func<IPhysicalDeviceModel, IDeviceBackupAvailabilityService> createDeviceBackupAvailabilityService,
			IFeatureService featureService) : base(physicalDeviceModel, connectionPool,
			createDeviceBackupAvailabilityService, featureService)
		{
			this.viewController = viewController;
			this.repositoryFactory = repositoryFactory;
			this.createCommissioningViewModel = createCommissioningViewModel;
			// Starts empty so nothing is shown until an estimate with more than zero seconds is
			// computed.
			ConfigurationTimeEstimate = string.Empty;
			this.remainingConfigurationtimeEstimator = configurationTimeEstimator;
			CurrentConfigurationEstimation = new ConfigurationEstimation();
			commissioningViewModel = new Lazy<ICommissioningItemViewModel>(() => CreateCommissioningItemViewModel(physicalDeviceModel));
			// Model must be assigned before any of the observers below, which all read it.
			Model = commissioningItemFactory?.CreateConfigurableCommissioningItem(physicalDeviceModel);
			this.componentsConfigurationStateLiveTrackerFactory = componentsConfigurationStateLiveTrackerFactory;
			this.messageDialogCreator = messageDialogCreator;
			DiscoverDeviceHandler = createDiscoveryHandler?.Invoke(PhysicalDeviceModel);
			AbortConfigurationCommand = new RelayCommand(_ => AbortConfiguration());
			// Drives EnableAbortingButton from the model's configuring status.
			PropertyObserverFactory.CreateStatic(Model, () => Model.ConfiguringStatus, OnModelConfigurationStatusChanged).Register(this);
			UnlockDeviceCommand =
				new ShowCommissioningPopupCommandDecorator(new RelayCommand(_ => GetConnection()?.CheckAuthorizationAsync()), viewController);
			OpenDetachDialogCommand = new RelayCommand(OpenDetachDialog);
			// Reading CommissioningViewModel here runs the Lazy factory during construction, which
			// also computes the initial button visibility.
			new CollectionObserverFactory().Observe(CommissioningViewModel?.ErrorResultList).OnChangeDo(RefreshResultList).Register(this);
			new CollectionObserverFactory().Observe(Model.Results).OnChangeDo(OnConfigurationResultsChanges).Register(this);
			PropertyObserverFactory.CreateStatic(Model, "Status", OnConfigurableModelStatusChanged).Register(this);
			PropertyObserverFactory.CreateStatic(Model, "IsRunning", OnConfigurableModelStatusChanged).Register(this);
			// Re-raises the model's IsRunning as this view model's own IsRunning change so
			// bindings to this item update.
			PropertyObserverFactory.CreateStatic(Model, "IsRunning", _ => RaisePropertyChanged("IsRunning")).Register(this);
			// Whenever the start button appears or disappears the estimate visibility is
			// recomputed, and a visible button clears the progress text because no configuration
			// is in progress then.
			PropertyObserverFactory.CreateStatic(this, () => ShowCommissioningButton, vm =>
			{
				SetShowConfigurationTimeEstimate();
				if (vm.ShowCommissioningButton)
				{
					ConfigurationProcessState = string.Empty;
				}
			}).Register(this);
			PropertyObserverFactory.CreateStatic(this, () => HasErrorsOrWarnings, _ => SetShowConfigurationTimeEstimate()).Register(this);
			Children = configurableCommissioningComponentViewModelCreator.Create(Model.ConfigurableCommissioningComponents);
			// Sorting goes through the default collection view, so the collection itself keeps its
			// order; the null check covers a missing view.
			var view = (ListCollectionView)CollectionViewSource.GetDefaultView(Children);
			if (view != null)
			{
				// Clearing first keeps repeated setup from stacking sort descriptions.
				view.SortDescriptions.Clear();
				const string propertyName = "Name";
				view.SortDescriptions.Add(new SortDescription(propertyName, ListSortDirection.Ascending));
				// Live sorting on Name re-sorts an entry when its name changes, not only when
				// entries are added.
				view.IsLiveSorting = true;
				view.LiveSortingProperties.Add(propertyName);
			}

			IsTreeItemExpanderExpanded = true;
			ObserveConnectionAndCommissioningActionsForCanStartCommissioningButtonVisibility();

			ChangeComponentsForConfigurationCommand = new RelayCommand(ChangeComponentsSelectionForConfiguration);
			new CollectionObserverFactory().Observe(Model.ConfigurableCommissioningComponents).OnChangeDo(OnComponentListChanged).Register(this);

			// Existing components get their observers here; components added later get them in
			// OnComponentListChanged.
			ObserveNeedsConfiguration(Model.ConfigurableCommissioningComponents);
			ObserveCheckedForConfiguration(Model.ConfigurableCommissioningComponents);
			OnNeedsConfigurationOfComponentChanged();

			appliedAllComponentStateChangesFromGdsResponseEvent = eventAggregator?.GetEvent<AppliedAllComponentStateChangesFromGdsResponseEvent>();
			if (appliedAllComponentStateChangesFromGdsResponseEvent != null)
			{
				// The handler context is the one captured on the constructing thread, or a default
				// context when that thread has none.
				appliedAllComponentStateChangesFromGdsResponseEvent.SynchronizationContext =
					SynchronizationContext.Current ?? new SynchronizationContext();
				appliedAllComponentStateChangesFromGdsResponseEvent.Subscribe(OnAllComponentStateChangesApplied);
			}

			componentChangedEvent = eventAggregator?.GetEvent<ChangedComponentEvent>();
			if (componentChangedEvent != null)
			{
				componentChangedEvent.SynchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();
				componentChangedEvent.Subscribe(OnComponentChanged);
			}

			closedProjectEvent = eventAggregator?.GetEvent<ClosedProjectEvent>();
			closedProjectEvent?.Subscribe(OnCloseProject);

			// Set after the observers so this initial text is not cleared by the
			// ShowCommissioningButton handler during setup.
			ConfigurationProcessState = Resources.Resources.ConfigurationProcessStateUnknown;

            PropertyObserverFactory.CreateStatic(physicalDeviceModel, "EntityName", _ => RaisePropertyChanged("Name")).Register(this);
			// DeviceId changes rebind the connection observer and the live tracker in
			// UpdateConnectionObserver.
			PropertyObserverFactory.CreateStatic(physicalDeviceModel, "DeviceId", OnConnectionChanged, true).Register(this);
		}

		public ICommand ChangeComponentsForConfigurationCommand { get; }

		/// <summary>
		/// This is a service which is able to find the device in the underlying network
		/// </summary>
		public IDiscoverDeviceHandler DiscoverDeviceHandler { get; }

		/// <summary>
		/// This is a CommissioningViewModel for the device it self (Temperatur, pressure, etc.) can be null so please check
		/// if object instance is available
		/// </summary>
		public ICommissioningItemViewModel CommissioningViewModel => commissioningViewModel.Value;

		public ICommand AbortConfigurationCommand { get; }

		public ICommand UnlockDeviceCommand { get; }
		public ICommand OpenDetachDialogCommand { get; }

		/// <summary>
		/// let us show the icon of the inner itemviewmodel
		/// </summary>
		public string IconResource => CommissioningViewModel.IconResource;

		public IConfigurableCommissioningOperation Model { get; }

		/// <summary>
		/// These are the channel that belongs to device
		/// </summary>
		public IObservableCollection Children { get; }

		/// <summary>
		/// True for every configuring status other than None.
		/// </summary>
		public bool ShowConfiguringStatus => !Model.ConfiguringStatus.Equals(ConfigurationStatesEnum.None);

		public bool ShowExpander => true;

		/// <summary>
		/// Releases the connection observer and live tracker and unsubscribes the three aggregator
		/// events so a disposed item no longer reacts to them; OnCloseProject calls this too.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			connectionStateObserver?.Dispose();
			componentsConfigurationStateLiveTracker?.Dispose();
			appliedAllComponentStateChangesFromGdsResponseEvent?.Unsubscribe(OnAllComponentStateChangesApplied);
			componentChangedEvent?.Unsubscribe(OnComponentChanged);
			closedProjectEvent?.Unsubscribe(OnCloseProject);
		}

		public bool EnableAbortingButton
		{
			get
			{
				return Get<bool>();
			}
			set
			{
				Set(value);
			}
		}

		public string ConfigurationTimeEstimate
		{
			get
			{
				return Get<string>();
			}
			set
			{
				Set(value);
			}
		}

		public string ConfigurationProcessState
		{
			get
			{
				return Get<string>();
			}
			set
			{
				Set(value);
			}
		}

		public bool ShowConfigurationTimeEstimate
		{
			get
			{
				return Get<bool>();
			}
			set
			{
				Set(value);
			}
		}

		public bool IsTreeItemExpanderExpanded
		{
			get
			{
				return Get<bool>();
			}
			set
			{
				Set(value);
			}
		}

		public bool IsTreeItemSelected { get; set; }

		internal ConfigurationEstimation CurrentConfigurationEstimation { get; set; }

		/// <summary>
		/// Resets the error state, clears the state text and error icon of each child whose model
		/// is marked Configure, then starts the inner view model's commissioning and returns its
		/// task.
		/// </summary>
		public Task<ResultLevel> StartCommissioning()
		{
			// Cleared here because OnConfigurableModelStatusChanged only ever ORs new warnings
			// into it.
			HasErrorsOrWarnings = false;
			var comps = Children
				?.OfType<IConfigurableCommissioningComponentViewModel>()
				.Where(comp => comp.Model.Configure)
				.ToList();

			foreach (var component in comps ?? new List<IConfigurableCommissioningComponentViewModel>())
			{
				component.LocalizedCurrentConfigurationState = string.Empty;
				component.ShowErrorIcon = false;
			}
			showDetachDialog = true;
			return CommissioningViewModel.StartCommissioning();
		}

		public Task TriggerConfiguration()
		{
			return Model.ExecuteCommissioning();
		}

		/// <summary>
		/// Truncates to whole minutes and adds one when a seconds part remains: 2 min 30 s gives 3,
		/// exactly 2 min gives 2, and 1 h 5 min 10 s gives 66. Milliseconds alone do not round up.
		/// </summary>
		private static int GetMinutesRoundedUp(TimeSpan timeSpan)
		{
			return (int)timeSpan.TotalMinutes + (timeSpan.Seconds > 0 ? 1 : 0);
		}

		/// <summary>
		/// Lazy factory for the inner view model; it then recomputes button visibility and watches
		/// the new view model's IsRunning to keep that visibility current.
		/// </summary>
		private ICommissioningItemViewModel CreateCommissioningItemViewModel(IPhysicalDeviceModel deviceModel)
		{
			var commissioningItemViewModel = createCommissioningViewModel?.Invoke(deviceModel);
			// Runs while the Lazy value is still being built, so
			// CanStartCommissioningAndConfiguring must check IsValueCreated before reading
			// CommissioningViewModel, because reading Value again from inside its own factory
			// would throw.
			SetShowCommissioningButton();
			PropertyObserverFactory.CreateStatic(commissioningItemViewModel, "IsRunning", _ => SetShowCommissioningButton())
				.Register(this);
			return commissioningItemViewModel;
		}

		private void OnCloseProject(SelsatiaEventArgs obj)
		{
			Dispose();
		}

		/// <summary>
		/// Asks the estimator for progress using the finished and total component counts carried by
		/// the event, then shows the result as the process state text.
		/// </summary>
		private void OnAllComponentStateChangesApplied(AppliedAllComponentStateChangesFromGdsResponseArgs arg)
		{
			// Ignores events that arrive once the model or its component list is gone.
			if (Model?.ConfigurableCommissioningComponents == null)
			{
				return;
			}
			var estimation = remainingConfigurationtimeEstimator.Estimate(PhysicalDeviceModel?.PackageId, arg.FinishedConfigurationCount, arg.TotalAmountOfInvolvedComponents, Model.ConfigurableCommissioningComponents.ToArray());
			Log.Debug($"Got new estimation {estimation}");
			SetConfigurationProcessState(estimation);
		}

		/// <summary>
		/// Stores the estimation and formats done count, total count and finish time into the
		/// process state text.
		/// </summary>
		private void SetConfigurationProcessState(ConfigurationEstimation value)
		{
			CurrentConfigurationEstimation = value;
			var estimationFinish = CurrentConfigurationEstimation.EstimatedFinish();
			// Rounds the finish time to the nearest minute before seconds are dropped by
			// ToShortTimeString: 14:07:45 becomes 14:08, 14:07:20 stays 14:07.
			var estimation = estimationFinish.AddMinutes(estimationFinish.Second < 30 ? 0 : 1);
			var estimatedTime = estimation.ToShortTimeString();

			ConfigurationProcessState =
				string.Format(Resources.Resources.ConfigurationProcessState, CurrentConfigurationEstimation.ComponentsDone, CurrentConfigurationEstimation.ComponentCount, estimatedTime);
		}

		private void SetShowConfigurationTimeEstimate()
		{
			// The estimate is shown only while the start button is visible and no errors or
			// warnings are pending.
			ShowConfigurationTimeEstimate = ShowCommissioningButton && !HasErrorsOrWarnings;
		}

		/// <summary>
		/// Estimates configuration time for the components marked Configure, using a repository
		/// built from the given one (or from null); that repository is disposed afterwards.
		/// </summary>
		private void SetConfigurationTimeEstimate(IRepository repo = null)
		{
			if (Model?.ConfigurableCommissioningComponents == null)
			{
				Log.Info($"Aborting collection event handling in ConfigurableCommissioningItemViewModel from already disposed IConfigurableCommissioningItem model. Device: {PhysicalDeviceModel.DeviceId}");
				return;
			}

			using (var localRepo = repositoryFactory.CreateRepository(repo))
			{
				// A missing estimator yields TimeSpan.Zero, which leaves the estimate text empty.
				var configurationTime = remainingConfigurationtimeEstimator?.Estimate(
					PhysicalDeviceModel?.PackageId,
					Model.ConfigurableCommissioningComponents
						.Where(configurableCommissioningComponent => configurableCommissioningComponent.Configure)
						.ToArray(),
					localRepo) ?? TimeSpan.Zero;

				// Zero or negative durations clear the text; otherwise it shows whole minutes
				// rounded up, e.g. 90 s shown as 2 minutes.
				ConfigurationTimeEstimate = configurationTime.TotalSeconds <= 0
					? ConfigurationTimeEstimate = string.Empty
					: string.Format(Resources.Resources.ConfigurationTimeEstimate, GetMinutesRoundedUp(configurationTime));
			}
		}

		/// <summary>
		/// Only an Add subscribes observers to the incoming items; every other action (Remove,
		/// Replace, Move, Reset) just recomputes NeedsConfiguration and the time estimate.
		/// </summary>
		private void OnComponentListChanged(NotifyCollectionChangedEventArgs obj)
		{
			if (obj.Action == NotifyCollectionChangedAction.Add)
			{
				ObserveNeedsConfiguration(obj.NewItems.OfType<IConfigurableCommissioningComponent>());
				ObserveCheckedForConfiguration(obj.NewItems.OfType<IConfigurableCommissioningComponent>());
				OnNeedsConfigurationOfComponentChanged();
			}
			else
			{
				OnNeedsConfigurationOfComponentChanged();
				SetConfigurationTimeEstimate();
			}
		}

		private void ObserveNeedsConfiguration(IEnumerable<IConfigurableCommissioningComponent> components)
		{
			foreach (var component in components ?? new IConfigurableCommissioningComponent[0])
			{
				// Each component's NeedsConfiguration change recomputes the device-level
				// NeedsConfiguration.
				PropertyObserverFactory.CreateStatic(component, () => component.NeedsConfiguration, _ => OnNeedsConfigurationOfComponentChanged(), true).Register(this);
			}
		}

		private void ObserveCheckedForConfiguration(IEnumerable<IConfigurableCommissioningComponent> components)
		{
			foreach (var component in components ?? new IConfigurableCommissioningComponent[0])
			{
				// Ticking or unticking a component for configuration recomputes the time estimate.
				PropertyObserverFactory.CreateStatic(component, () => component.Configure, _ => SetConfigurationTimeEstimate(), true).Register(this);
			}
		}

		private void OnComponentChanged(ComponentChangedEventArgs obj)
		{
			// Recomputes the estimate with the repository carried by the event.
			SetConfigurationTimeEstimate(obj.Repository);
		}

		private void OnNeedsConfigurationOfComponentChanged()
		{
			// True when at least one component needs configuration; false when the model or its
			// list is null or the list is empty.
			NeedsConfiguration = Model?.ConfigurableCommissioningComponents?.Any(c => c.NeedsConfiguration) ?? false;
		}

		private void DeselectAllComponents()
		{
			foreach (var component in Model.ConfigurableCommissioningComponents)
			{
				component.Configure = false;
			}
		}

		private void SelectAllComponents()
		{
			foreach (var component in Model.ConfigurableCommissioningComponents)
			{
				component.Configure = true;
			}
		}

		private void SelectedComponentsWhichNeedsConfiguration()
		{
			foreach (var component in Model.ConfigurableCommissioningComponents)
			{
				component.Configure = component.NeedsConfiguration;
			}
		}

		/// <summary>
		/// Command parameter "ALL" selects every component and "NONE" clears all; any other value,
		/// including null or a non-string, selects exactly those components that need
		/// configuration.
		/// </summary>
		private void ChangeComponentsSelectionForConfiguration(object obj)
		{
			switch (obj as string)
			{
				case "ALL":
					SelectAllComponents();
					break;
				case "NONE":
					DeselectAllComponents();
					break;
				default:
					SelectedComponentsWhichNeedsConfiguration();
					break;
			}
		}

		/// <summary>
		/// Ready only if the connection is readable, the inner commissioning is not running and the
		/// model itself is not running.
		/// </summary>
		private bool CanStartCommissioningAndConfiguring()
		{
			var ready = true;
			ready &= IsDeviceConnectionReadyForCommissioning();
			// The IsValueCreated check keeps this from reading the Lazy value while its factory is
			// still running; a not yet created inner view model counts as not running.
			ready &= !commissioningViewModel.IsValueCreated || !(CommissioningViewModel?.IsRunning ?? false);
			ready &= !Model.IsRunning;
			return ready;
		}

		private bool IsDeviceConnectionReadyForCommissioning()
		{
			// A missing connection counts as not ready.
			return GetConnection()?.IsReadable ?? false;
		}

		private void SetShowCommissioningButton()
		{
			// The start button is also shown for a device without a DeviceId, even though no
			// connection can be ready then.
			ShowCommissioningButton = CanStartCommissioningAndConfiguring() || string.IsNullOrEmpty(PhysicalDeviceModel.DeviceId);
			ShowSearchButton = NeedToSearchDevice();
		}

		private bool NeedToSearchDevice()
		{
			// Search is offered only for a device that has a DeviceId whose connection reports
			// offline; no connection means no search button.
			return !string.IsNullOrEmpty(PhysicalDeviceModel?.DeviceId) && GetConnection()?.IsOffline == true;
		}

		private void AbortConfiguration()
		{
			Model.AbortConfiguration();
		}

		private void OnModelConfigurationStatusChanged(IConfigurableCommissioningOperation changedModel)
		{
			EnableAbortingButton = Model.ConfiguringStatus == ConfigurationStatesEnum.ConfigurationCurrentlyRunning;
		}

		private void OnConnectionChanged(IPhysicalDeviceModel obj)
		{
			UpdateConnectionObserver();
		}

		private void ObserveConnectionAndCommissioningActionsForCanStartCommissioningButtonVisibility()
		{
			PropertyObserverFactory.CreateStatic(Model, () => Model.IsRunning, _ => SetShowCommissioningButton(), true).Register(this);
		}

		private void UpdateConnectionObserver()
		{
			// The old observer is disposed first so State changes of a previous connection no
			// longer change button visibility.
			connectionStateObserver?.Dispose();
			connectionStateObserver = PropertyObserverFactory.CreateStatic(GetConnection(), "State", _ => SetShowCommissioningButton(), true);

			componentsConfigurationStateLiveTracker?.Dispose();
			// The tracker is rebuilt for the current components and device and started; a missing
			// factory leaves no tracker.
			componentsConfigurationStateLiveTracker = componentsConfigurationStateLiveTrackerFactory?.Create(Model?.ConfigurableCommissioningComponents, PhysicalDeviceModel)?.Start();
		}

		private async void ShowDialogs(bool wasCommissioningWindowOpen, IDialogBase detatchDialog)
		{
			// ConfigureAwait(true) resumes on the captured context so the popup is reopened from
			// the UI thread after the dialog closes.
			await detatchDialog.ShowDialogAsync().ConfigureAwait(true);
			if (wasCommissioningWindowOpen)
			{
				viewController.OpenCommissioningPopup(); // reopen commisssioning to refresh errors in the complete tab
			}
		}

		/// <summary>
		/// Added results extend the error list; a Reset refreshes it with the event's NewItems,
		/// which a standard Reset event leaves null. Remove, Replace and Move are ignored.
		/// </summary>
		private void OnConfigurationResultsChanges(NotifyCollectionChangedEventArgs obj)
		{
			switch (obj.Action)
			{
				case NotifyCollectionChangedAction.Add:
					AddToErrorList(obj.NewItems?.OfType<IResult>());
					break;
				case NotifyCollectionChangedAction.Reset:
					RefreshResultList(obj.NewItems?.OfType<IResult>());
					break;
			}
		}

		private void OnConfigurableModelStatusChanged(IConfigurableCommissioningOperation item)
		{
			OnModelStatusChanged(item);
			// Warning means one side reports Warning while the other does not report Error; e.g.
			// inner Warning with model Error gives false, inner Warning with model Success gives
			// true.
			IsWarning = ResultLevel.Warning.Equals(CommissioningViewModel?.CommissioningStatus) && !ResultLevel.Error.Equals(Model.Status?.Status) ||
			            ResultLevel.Warning.Equals(Model.Status?.Status) && !ResultLevel.Error.Equals(CommissioningViewModel?.CommissioningStatus);
			// Only OR-ed in once the model has stopped, so a warning sticks until
			// StartCommissioning clears the flag.
			HasErrorsOrWarnings |= !item.IsRunning && IsWarning;

			if (HasErrorsOrWarnings)
			{
				HintMessage = IsWarning ? Resources.Resources.CommissioningWarningHint : Resources.Resources.CommissioningErrorHint;
				// Shows the inner view model's errors followed by the model's results; with no
				// inner view model the whole sequence passed is null.
				RefreshResultList(CommissioningViewModel?.ErrorResultList.Concat(Model.Results));
			}
		}

		/// <summary>
		/// Builds the child collection from the model's components, passing a key selector that
		/// maps each view model back to its Model, an identity selector for components, the
		/// creation delegate and the source collection.
		/// </summary>
		internal class ConfigurableCommissioningComponentViewModelFactory : IConfigurableCommissioningComponentViewModelFactory
		{
			private readonly Func<IConfigurableCommissioningComponent, IConfigurableCommissioningComponentViewModel> createViewModel;

			public ConfigurableCommissioningComponentViewModelFactory(Func<IConfigurableCommissioningComponent, IConfigurableCommissioningComponentViewModel> createViewModel)
			{
				this.createViewModel = createViewModel;
			}

			public IObservableCollection<IConfigurableCommissioningComponentViewModel> Create(
				IObservableCollection<IConfigurableCommissioningComponent> configurableCommissioningComponents)
			{
				return new SelsatiaSyncedObservableCollection<IConfigurableCommissioningComponent, IConfigurableCommissioningComponentViewModel>(
					viewModel => viewModel.Model,
					item => item,
					createViewModel,
					configurableCommissioningComponents);
			}
		}

		/// <summary>
		/// Wraps a command so a commissioning popup that was open before execution is opened again
		/// afterwards.
		/// </summary>
		internal class ShowCommissioningPopupCommandDecorator : ICommand
		{
			private readonly ICommand decoratedCommand;
			private readonly IViewController viewController;

			public ShowCommissioningPopupCommandDecorator(ICommand command, IViewController viewController)
			{
				this.viewController = viewController;
				this.decoratedCommand = command;
			}
			/// <summary>
			/// Subscriptions go straight to the wrapped command, so its CanExecute notifications
			/// reach the bound control unchanged.
			/// </summary>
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
				// Read before executing, because the wrapped command may cause the window to close
				// or be hidden.
				var wasCommissioningWindowOpen = viewController.IsCommissioningWindowOpen;
				// With the unlock command, the authorization check is started but not awaited, so
				// the popup is reopened right after the check begins, not after it completes.
				decoratedCommand.Execute(parameter);
				// Comparing with true makes an unknown (null) window state count as not open.
				if (wasCommissioningWindowOpen == true)
				{ // if there was already a window opened before (user clicked on comissioning button)
					// we need to reopen it again to ensure it will not be hidden
					viewController?.OpenCommissioningPopup();
				}
			}
		}
	}
}
