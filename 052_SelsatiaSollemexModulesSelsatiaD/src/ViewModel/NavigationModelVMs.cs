namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
	using System;
	using System.Linq;
	using System.Windows.Input;

	using Selsatia.Sollemex.Core.Contracts;
	using Selsatia.Sollemex.Core.Contracts.Channel;
	using Selsatia.Sollemex.Core.Contracts.Device;
	using Selsatia.Sollemex.Core.Contracts.Discovery;
	using Selsatia.Sollemex.Core.Contracts.GdsApi;
	using Selsatia.Sollemex.Core.Contracts.Icons;
	using Selsatia.Sollemex.Core.Contracts.Navigation;
	using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
	using Selsatia.Sollemex.Resources;
	using Selsatia.Sollemex.Universal;
	using Selsatia.Sollemex.Universal.Extensions;
	using Selsatia.Sollemex.Universal.Helper;
	using Selsatia.Sollemex.Universal.Logging;

	/// <summary>
	/// Represents the Viewmodel of the device node
	/// </summary>
	public class DeviceNavigationViewModel : FinalNavigationStepViewModelBase, IDeviceNavigationViewModel
	{
		/// <summary>
		/// The log
		/// </summary>
		private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(DeviceNavigationViewModel));

		/// <summary>
		/// The navigation request performer
		/// </summary>
		private readonly INavigationRequestPerformer navigationRequestPerformer;
		private readonly ICurrentProjectProvider currentProjectProvider;
		private readonly IDeviceResolver deviceResolver;
		private readonly IProcess process;
		private readonly IPhysicalDeviceModel model;
		private readonly IStatefulDeviceConnection statefulDeviceConnection;

		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceNavigationViewModel" /> class.
		/// </summary>
		/// <param name="model">The selected physical device</param>
		/// <param name="currentProjectProvider">The current project provider.</param>
		/// <param name="navigationRequestPerformer">The navigation request performer.</param>
		/// <param name="connectionPool">The connection pool.</param>
		/// <param name="process">The process wrapper</param>
		/// <param name="visualizationIconResolver">The visualization icon resolver.</param>
		/// <param name="navigationService">The navigation service.</param>
		/// <param name="deviceIconReceiver">The device icon receiver.</param>
		public DeviceNavigationViewModel(IPhysicalDeviceModel model, ICurrentProjectProvider currentProjectProvider, INavigationRequestPerformer navigationRequestPerformer, IDeviceResolver deviceResolver, IStatefulConnectionPool connectionPool, IProcess process, IVisualizationIconResolver visualizationIconResolver, INavigationService navigationService, IDeviceIconReceiver deviceIconReceiver)
			: base(model, visualizationIconResolver, navigationRequestPerformer, navigationService, deviceIconReceiver)
		{
			this.currentProjectProvider = currentProjectProvider;
			this.navigationRequestPerformer = navigationRequestPerformer;
			this.deviceResolver = deviceResolver;
			this.process = process;
			this.model = model;
			
			// Availability of the debug page follows the connection state, so CanExecute is
			// re-queried whenever that state changes; the logic pages check depends only on the
			// device tags.
			this.GoToDebugDevicePage = new RelayCommand(this.NavigateToDebugDevicePage, ignore => this.CanNavigateToDebugDevicePage());
			this.GoToLogicpages = new RelayCommand(this.NavigateToLogicpages, ignore => this.CanNavigateToLogicpages());
		    // The data point overview has no CanExecute condition and is always available.
		    this.GoToDataPoints = new RelayCommand(NavigateToDatapoints);

			// The connection is taken once, for this device id, and kept for the whole life of the
			// view model; the state observer below watches this same instance.
			this.statefulDeviceConnection = connectionPool.GetConnection(this.model.DeviceId);

			// The observer only raises CanExecuteChanged for the debug command; the state value
			// passed in is not used. The false argument is passed through as written.
			PropertyObserverFactory.CreateStatic(this.statefulDeviceConnection, () => this.statefulDeviceConnection.State, (connection) => this.ConnectionStateChanged(connection.State), false)
							        .Register(this);

			// Tags are read once at construction, so a later change to the device tags does not
			// update this flag, although the command's CanExecute reads the tags each time it is
			// asked.
			this.CanGoToLogicpages = this.CanNavigateToLogicpages();
		}

		/// <summary>
		/// Gets the go to datapoints command.
		/// </summary>
		public ICommand GoToDataPoints { get; }

		/// <summary>
		/// Gets the go to logicpages command.
		/// </summary>
		/// <value>
		/// The go to logicpages command.
		/// </value>
		public ICommand GoToLogicpages { get; }

		/// <summary>
		/// Gets a value indicating whether this instance can go to Logicpages.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance can go to Logicpages; otherwise, <c>false</c>.
		/// </value>
		public bool CanGoToLogicpages 
		{ 
			get => Get<bool>();
		    private set => Set(value);
		}

		/// <summary>
		/// Gets the debug device command.
		/// </summary>
		public ICommand GoToDebugDevicePage { get; }

		/// <summary>
		/// Device state has changed.
		/// </summary>
		/// <param name="deviceState">State of the device.</param>
		private void ConnectionStateChanged(ConnectionState deviceState)
		{
		    // Needed because the command cannot notice connection changes by itself; without this
		    // the debug button keeps the enabled state it had at the last query.
		    this.GoToDebugDevicePage.RaiseCanExecuteChanged();
		}

		private void NavigateToDatapoints(object parameter)
		{
			// Going back to the "OpenedProject" history entry first makes the target view open
			// from the project level and not stack on top of the current device view.
			this.navigationRequestPerformer.MoveBackIntoHistoryTo("OpenedProject");
			this.navigationRequestPerformer.PerformNavigation(ViewNames.DataPointContainerView, "MiddleRegion");
        }

		/// <summary>
		/// Navigate to logicpages.
		/// </summary>
		/// <param name="parameter">The Parameter</param>
		private void NavigateToLogicpages(object parameter)
		{
			// The project id is read before the history move, and the logic editor receives it as
			// its navigation parameter.
			var projectId = this.currentProjectProvider.GetCurrentProjectId();

			this.navigationRequestPerformer.MoveBackIntoHistoryTo("OpenedProject");
			this.navigationRequestPerformer.PerformNavigation("LogicEditorContainer", "MiddleRegion", projectId);
		}

		/// <summary>
		/// Determines whether this instance can navigate to the debug device page.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance can navigate; otherwise, <c>false</c>.
		/// </returns>
		private bool CanNavigateToDebugDevicePage()
		{
			// Any state that is not offline counts as reachable enough to try opening the page.
			return !this.statefulDeviceConnection.IsOffline;
		}

		/// <summary>
		/// Determines whether this instance can navigate to the logicpages.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance can navigate; otherwise, <c>false</c>.
		/// </returns>
		private bool CanNavigateToLogicpages()
		{
			// The device supports logic only when its tags contain the logic application tag; the
			// check is an exact match against that resource value.
			return this.model.Tags.Contains(Resources.ApplicationTagLogic);
		}

		/// <summary>
		/// Navigate to the debug device page.
		/// </summary>
		/// <param name="parameter">The Parameter</param>
		private void NavigateToDebugDevicePage(object parameter)
		{
		    this.StartProccesWithLinkToDebugPage();
		}

		private void StartProccesWithLinkToDebugPage()
		{
            var deviceConnectionInfo = this.deviceResolver.GetDeviceConnectionInfo(this.model.DeviceId);

            // A null or empty presentation address means the device gives no debug page; the click
            // only writes an error log and no message reaches the user.
            if (!string.IsNullOrEmpty(deviceConnectionInfo.DiscoveryPresentationUri))
            {
                // Only absolute http or https addresses are handed to the process starter, so a
                // discovered value with another scheme (for example a file path or custom
                // protocol) is logged and never launched.
                if (Uri.TryCreate(deviceConnectionInfo.DiscoveryPresentationUri, UriKind.Absolute, out var presentationUri)
                    && (presentationUri.Scheme == Uri.UriSchemeHttp || presentationUri.Scheme == Uri.UriSchemeHttps))
                {
                    // The original string is started rather than presentationUri, so the exact
                    // text reported by discovery is what gets opened.
                    this.process.Start(deviceConnectionInfo.DiscoveryPresentationUri);
                    return;
                }

                DeviceNavigationViewModel.Log.ErrorFormat($"The presentation url of the device is not an http or https address and is not opened. See {deviceConnectionInfo}");
                return;
            }

            DeviceNavigationViewModel.Log.ErrorFormat($"The device does not provide a presentation url to show the debug page. See {deviceConnectionInfo}");
        }
	}

	/// <summary>
	/// Represents the Viewmodel of the Channel node
	/// </summary>
	public class FunctionNavigationViewModel : FinalNavigationStepViewModelBase, IFunctionNavigationViewModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FunctionNavigationViewModel" /> class.
		/// </summary>
		/// <param name="model">The model.</param>
		/// <param name="navigationRequestPerformer">The navigation request performer.</param>
		/// <param name="visualizationIconResolver">The visualization icon resolver.</param>
		/// <param name="navigationService">The navigation service.</param>
		/// <param name="deviceIconReceiver">The device icon receiver.</param>
		public FunctionNavigationViewModel(IFunctionModel model, INavigationRequestPerformer navigationRequestPerformer, IVisualizationIconResolver visualizationIconResolver, INavigationService navigationService, IDeviceIconReceiver deviceIconReceiver)
            : base(model, visualizationIconResolver, navigationRequestPerformer, navigationService, deviceIconReceiver)
		{
		}
	}
}
