/*
 * Drives the WPF connect panel for SDA connectors. Logging in fetches the user's service list,
 * connecting opens a session to the selected service, and logging out or disconnecting tears that
 * session down again. One SdaClient is created lazily by CreateSdaClientAndConnect and disposed on
 * failure, logout or disconnect, so whether that client exists is what the logged-in properties
 * test, while _connectedService marks the connected state. When the client reports a lost
 * connection and auto-reconnect is on, a thread-pool timer retries the connect on the UI
 * dispatcher while a one-second UI timer counts down for display. Open proxy connections are kept
 * in a static list guarded by a lock, and their change notifications go to the most recently
 * constructed instance.
 */
namespace SdaWindowsClient.ViewModels
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.IO;
  using System.Linq;
  using System.Reflection;
  using System.Runtime.CompilerServices;
  using System.Text;
  using System.Threading;
  using System.Timers;
  using System.Windows;
  using System.Windows.Input;
  using System.Windows.Threading;
  using LibSdaClient;
  using SdaClientProtocolProxies;
  using SdaClientProtocolProxies.KnxIp;
  using SdaClientProtocolProxies.ProxyHandlers;
  using SdaClientProtocolProxies.Settings;
  using SdaWindowsClient.Controls;
  using SdaWindowsClient.Properties;
  using DesignerProperties = System.ComponentModel.DesignerProperties;
  using Timer = System.Windows.Forms.Timer;

  /// <summary>
  /// Several property setters write straight back to UserSettings.Default, so choices made in the
  /// UI persist without a separate save step in this class.
  /// </summary>
  public class SdaConnectViewModel : INotifyPropertyChanged, IDisposable
  {
#region fields
    /// <summary>
    /// Most paths call this delegate directly, so it must be non-null before any login, connect or
    /// disconnect runs; only CheckTiming guards it with ?.Invoke.
    /// </summary>
    private readonly Action<string> _addLineToConnectionLog;
    private ControlCenterViewModel _controlCenterViewModel;
    private SdaClient _sdaClient;
    private string _userName;
    private ServiceDescription _selectedService;
    /// <summary>
    /// Non-null exactly while a session counts as connected; IsConnected and most visibility
    /// properties derive from it. It stays set during auto-reconnect, which is how ConnectedStatus
    /// can show the lost-connection text.
    /// </summary>
    private ServiceId _connectedService;
    /// <summary>
    /// Set together with _connectedService in SetConnectedService and only meaningful while that is
    /// non-null.
    /// </summary>
    private bool _quickConnected;
    private ActiveConnection _activeConnection;
    private ServiceId _selectedQuickConnectId;
    private string _activeConnectionText;
    private int _selectedTabIndex;
    /// <summary>
    /// The id the ControlCenterViewModel is built for: the selected portal service or the
    /// quick-connect id, depending on which setter ran last.
    /// </summary>
    private ServiceId _currentEffectivelyVisibleServiceId;
    private Action<string> _passwordSetter;
    /// <summary>
    /// Static, so all instances share one log window; LogWindowOnUnloaded clears it.
    /// </summary>
    private static ConnectionLog _logWindow;
    private static SettingsWindow _settingWindow;
    /// <summary>
    /// Last constructed instance; the static proxy-list methods and the ActiveConnectionText setter
    /// raise their notifications on it.
    /// </summary>
    private static SdaConnectViewModel _current;
    private string _serviceFilter;
    private bool _serviceOnlineOnly;
    private bool _autoReconnect;
    private bool _autoReconnectActive;
    /// <summary>
    /// Non-null only while reconnect attempts are scheduled; StopAutoReconnect disposes and clears
    /// it.
    /// </summary>
    private System.Threading.Timer _reconnectTimer;
    /// <summary>
    /// Unfiltered list from the last successful login; AvailableServices is the filtered view that
    /// ApplyFilter derives from it.
    /// </summary>
    private readonly List<ServiceDescription> _allServiceInfos = new List<ServiceDescription>();
#endregion

#region constructors
    /// <summary>
    /// Leaves the log sink null, so paths that write to the log need the other constructor.
    /// </summary>
    public SdaConnectViewModel()
      : this(null)
    {
    }

    public SdaConnectViewModel(Action<string> addLineToConnectionLog)
    {
      _addLineToConnectionLog = addLineToConnectionLog;
      _current = this;

      // Reads the default of the designer-mode property, which is true only inside a designer;
      // there no settings are loaded and RecentlyUsedQcIds stays null.
      if (!(bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
      {
        UserName = UserSettings.Default.UserName;

        if (!string.IsNullOrEmpty(UserSettings.Default.QuickConnectId))
        {
          QuickConnectId = new ServiceId(UserSettings.Default.QuickConnectId, false);
        }

        var recentlyUsedQCs = UserSettings.Default.RecentlyUsedQcIds;
        if (!string.IsNullOrEmpty(recentlyUsedQCs))
        {
          try
          {
            // The setting is comma-separated, so "a,b" yields two ServiceId entries; if any entry
            // makes the ServiceId constructor throw, the whole list is dropped and the stored
            // setting is cleared.
            RecentlyUsedQcIds = new ObservableCollection<ServiceId>(recentlyUsedQCs.Split(',').Select(i => new ServiceId(i, true)));
          }
          catch (Exception)
          {
            // ignore corrupt setting
            RecentlyUsedQcIds = new ObservableCollection<ServiceId>();
            UserSettings.Default.RecentlyUsedQcIds = string.Empty;
          }
        }
        else
        {
          RecentlyUsedQcIds = new ObservableCollection<ServiceId>();
        }
      }

      // Going through the setter also writes the tab index back to the settings and recomputes the
      // visible service id.
      ShowPortalOptions = UserSettings.Default.ConnectControlSelectedTabIndex == 0;
      _serviceOnlineOnly = UserSettings.Default.ShowOnlyActiveConnectors;
      _autoReconnect = UserSettings.Default.AutoReconnect;

      // commands
      DoLogin = new CommandHandler(PerformLogin, () => true, this, new[] { "IsLoginPossible", "IsConnected" });
      DoConnect = new CommandHandler(() => PerformConnect(false), () => true, this, new[] { "IsConnectPossible" });
      DoDisconnect = new CommandHandler(() => PerformDisconnect(false), () => true, this, new[] { "IsConnected" });
      // Disconnects without forcing, so the user can still decline the confirmation. Only if the
      // session really closed does a fresh login run to reload the service list, because
      // PerformDisconnect also disposes the client.
      DoDisconnectWithoutLogout = new CommandHandler(() =>
        {
          PerformDisconnect(false);
          if (!IsConnected)
          {
            PerformLogin();
          }
        }, () => true, this, new[] { "IsConnected" });

      DoLogout = new CommandHandler(PerformLogout, () => true, this, new[] { "IsLogoutPossible" });
      DoRefreshServices = new CommandHandler(RefreshServices, () => true, this, new string[0]);
      ShowLogWindowCommand = new CommandHandler(ShowLogWindow, () => true, this, new string[0]);
      ShowSettingsWindowCommand = new CommandHandler(ShowSettingsWindow, () => true, this, new string[0]);
      // Enabled only while an ActiveConnection exists, which CheckTiming needs for its resolver.
      DoCheckTimingCommand = new CommandHandler(CheckTiming, () => ActiveConnection != null, this, new[] { "ActiveConnection" });
      CloseSettingsWindowCommand = new CommandHandler(CloseSettingsWindow, () => true, this, new string[0]);

      AvailableServices = new ObservableCollection<ServiceDescription>();

      // Builds the initial ControlCenterViewModel for whatever id is visible at this point; a null
      // id leaves none.
      InitSubViewModels();

      // A Windows Forms timer ticks on the UI thread every 1000 ms and drives the TimeToReconnect
      // countdown; SetRemainingTimerValue starts it.
      _currentRuntimeTimer.Tick += RuntimeTimerTick;
      _currentRuntimeTimer.Interval = 1000;
    }
#endregion

#region properties
    /// <summary>
    /// Three states: not connected; connected; or still marked connected while auto-reconnect runs,
    /// shown as a lost connection.
    /// </summary>
    public String ConnectedStatus => IsConnected ? (IsAutoReconnectActive ? Resources.ConnectionLost : Resources.Connected) : Resources.NotConnected;
    public bool IsServiceAvailableAndSelectionChangeable => _selectedService != null && !IsConnected;
    /// <summary>
    /// Connecting needs a logged-in client and no open session.
    /// </summary>
    public bool IsConnectVisible => !IsConnected && IsLogoutPossible;
    public bool IsDisconnectVisible => IsConnected;
    public bool IsLoginPossible => true;
    public bool IsLoginVisible => _sdaClient == null;
    public bool IsQuickConnected => IsConnected && _quickConnected;
    /// <summary>
    /// A quick-connected session hides logout even though a client exists.
    /// </summary>
    public bool IsLogoutPossible => _sdaClient != null && !IsQuickConnected;
    public bool IsConnected => _connectedService != null;

    public bool IsAutoReconnectActive
    {
      get
      {
        return _autoReconnectActive;
      }

      // Also raises ConnectedStatus, which reads this flag.
      private set
      {
        _autoReconnectActive = value;
        this.OnPropertyChanged();
        this.OnPropertyChanged("ConnectedStatus");
      }
    }

    /// <summary>
    /// Truncates to whole seconds, so 29.6 s remaining shows as 29.
    /// </summary>
    public int TimeToReconnect => (int)_timerRemaining.TotalSeconds;

    public ActiveConnection ActiveConnection
    {
      get
      {
        return _activeConnection;
      }

      // Forwards the connection to the control-center view model so both track the same session;
      // this dereferences ControlCenterViewModel, so one must exist whenever this setter runs.
      private set
      {
        _activeConnection = value;
        this.OnPropertyChanged();
        this.ControlCenterViewModel.ActiveConnection = _activeConnection;
      }
    }

    public ObservableCollection<ServiceDescription> AvailableServices { get; private set; }

    public string ServiceFilter
    {
      get
      {
        return _serviceFilter;
      }

      set
      {
        // Filtering runs again only when the text actually changes.
        if (value != _serviceFilter)
        {
          _serviceFilter = value;
          this.ApplyFilter();
        }
      }
    }

    public bool ServiceOnlineOnly
    {
      get
      {
        return _serviceOnlineOnly;
      }

      set
      {
        // Persisted at once, and the list is filtered again on every assignment.
        _serviceOnlineOnly = value;
        UserSettings.Default.ShowOnlyActiveConnectors = _serviceOnlineOnly;
        this.ApplyFilter();
      }
    }

    public bool AutoReconnect
    {
      get
      {
        return _autoReconnect;
      }

      set
      {
        // Read only when a disconnect arrives; retries that are already running depend on
        // IsAutoReconnectActive instead.
        _autoReconnect = value;
        UserSettings.Default.AutoReconnect = _autoReconnect;
      }
    }

    public bool ShowPortalOptions
    {
      get
      {
        // Index 0 is the portal tab; the setter only ever stores 0 or 1.
        return _selectedTabIndex == 0;
      }

      set
      {
        _selectedTabIndex = value ? 0 : 1;
        UserSettings.Default.ConnectControlSelectedTabIndex = _selectedTabIndex;
        this.OnPropertyChanged();
        this.OnPropertyChanged("ShowQcOptions");
        this.UpdateEffectivelyVisibleServiceId();
      }
    }

    public ControlCenterViewModel ControlCenterViewModel
    {
      get
      {
        return _controlCenterViewModel;
      }

      private set
      {
        _controlCenterViewModel = value;
        this.OnPropertyChanged();
      }
    }

    public ServiceId ServiceId => _currentEffectivelyVisibleServiceId;

    public ServiceDescription SelectedService
    {
      get
      {
        return _selectedService;
      }

      set
      {
        // Also moves the visible service id, which rebuilds the ControlCenterViewModel whichever
        // tab is shown.
        _selectedService = value;
        this.OnPropertyChanged();
        this.OnPropertyChanged("IsConnectPossible");
        this.OnPropertyChanged(nameof(IsServiceAvailableAndSelectionChangeable));
        this.CurrentEffectivelyVisibleServiceId = _selectedService?.Id;
      }
    }

    public string UserName
    {
      get
      {
        return _userName;
      }

      set
      {
        _userName = value;
        this.OnPropertyChanged();
        this.OnPropertyChanged(nameof(IsLoginPossible));
      }
    }

    public ServiceId QuickConnectId
    {
      get
      {
        return _selectedQuickConnectId;
      }

      set
      {
        // Like SelectedService, this also moves the visible id and rebuilds the control-center
        // view model.
        _selectedQuickConnectId = value;
        this.OnPropertyChanged();
        this.OnPropertyChanged("IsQuickConnectPossible");
        this.CurrentEffectivelyVisibleServiceId = _selectedQuickConnectId;
      }
    }

    public ObservableCollection<ServiceId> RecentlyUsedQcIds { get; set; }

    public string ActiveConnectionText
    {
      get
      {
        // A null or empty text is shown as a placeholder built around Resources.None.
        return string.IsNullOrEmpty(_activeConnectionText)
          ? "- " + Resources.None + " -"
          : _activeConnectionText;
      }

      private set
      {
        _activeConnectionText = value;
        this.OnPropertyChanged();
        // The derived texts are notified through _current, the most recently constructed instance.
        _current.OnPropertyChanged(nameof(ActiveConnectionTextWithSummary));
        _current.OnPropertyChanged("ActiveConnectionTextDetails");
      }
    }

    public string ActiveConnectionTextWithSummary
    {
      get
      {
        // With open entries of types [A, A, B], this adds a line break, " - ", then the format
        // once with (2, A) and once with (1, B); with no entries it adds only a line break.
        StringBuilder builder = new StringBuilder(ActiveConnectionText);

        // The list is static and changed by AddOpenedConnection and RemoveOpenedProxy, so it is
        // read under the same lock.
        lock (_lock)
        {
          if (_openProxyInfoList.Count > 0)
          {
            builder.AppendLine();
            builder.Append(" - ");

            var groupedInfos = _openProxyInfoList.GroupBy(i => i.Type);
            foreach (var byType in groupedInfos)
            {
              builder.AppendFormat(Resources.XActiveConnectionsOfTypeY, byType.Count(), byType.First().Type);
            }
          }
          else
          {
            builder.AppendLine();
          }
        }

        return builder.ToString();
      }
    }

    /// <summary>
    /// The password is pulled on demand at each login or connect rather than kept in this class.
    /// </summary>
    public Func<string> PasswordRetriever { private get; set; }

    public bool SavePasswordOfLastUser
    {
      get
      {
        return UserSettings.Default.SavePasswordOfLastUser;
      }

      set
      {
        UserSettings.Default.SavePasswordOfLastUser = value;
      }
    }

    public Action<string> PasswordSetter
    {
      private get
      {
        return _passwordSetter;
      }

      set
      {
        // When saving is enabled, assigning the setter immediately pushes the stored password into
        // the UI.
        _passwordSetter = value;
        if (UserSettings.Default.SavePasswordOfLastUser)
        {
          _passwordSetter?.Invoke(UserSettings.ReadPassword());
        }
      }
    }

    public ServiceId CurrentEffectivelyVisibleServiceId
    {
      get
      {
        return _currentEffectivelyVisibleServiceId;
      }

      private set
      {
        // Every assignment, even of the same id, disposes and rebuilds the ControlCenterViewModel
        // before notifying.
        _currentEffectivelyVisibleServiceId = value;
        this.InitSubViewModels();
        this.OnPropertyChanged();
      }
    }

    /// <summary>
    /// True only before login and while no session is open.
    /// </summary>
    public bool IsAccessTypeSwitchable => !IsConnected && !IsLogoutPossible;
    /// <summary>
    /// Formats the connected ServiceId into the title pattern; empty while disconnected.
    /// </summary>
    public string ConnectedWindowTitleSuffix => IsConnected
                                                     ? string.Format(Resources.ConnectedWindowTitleSuffix,
                                                                     _connectedService)
                                                     : string.Empty;
#endregion

#region commands
    public ICommand DoLogin { get; set; }

    public ICommand DoLogout { get; set; }

    public ICommand DoConnect { get; set; }

    public ICommand DoDisconnect { get; set; }

    public ICommand DoDisconnectWithoutLogout { get; set; }

    public ICommand DoRefreshServices { get; set; }

    public ICommand DoCheckTimingCommand { get; private set; }

    public ICommand CloseSettingsWindowCommand { get; private set; }

    public ICommand ShowLogWindowCommand { get; private set; }

    public ICommand ShowSettingsWindowCommand { get; private set; }
    #endregion

    #region PropertyChanged
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      var handler = PropertyChanged;
      if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion

#region IDisposable implementation
    public void Dispose()
    {
      // Forced, so tearing down shows no confirmation dialog.
      this.PerformDisconnect(true);
    }

#endregion

#region private methods

    private void InitSubViewModels()
    {
      ServiceId id = this.CurrentEffectivelyVisibleServiceId;
      // The old sub view model is disposed before a new one replaces it, so at most one exists per
      // instance.
      if (_controlCenterViewModel != null)
      {
        _controlCenterViewModel.Dispose();
        _controlCenterViewModel = null;
      }

      if (id == null)
      {
        this.ControlCenterViewModel = null;
        return;
      }

      // Passes AddLineToConnectionLog so the control center writes to the same log sink.
      this.ControlCenterViewModel = new ControlCenterViewModel(id, this.AddLineToConnectionLog);
    }

    private void ShowLogWindow()
    {
      // Reuses the shared window and makes it visible again if it is only hidden.
      if (_logWindow == null)
      {
        _logWindow = new ConnectionLog()
                       {
                         DataContext = this,
                         Owner = Application.Current.MainWindow
                       };
        _logWindow.Show();
        _logWindow.BringIntoView();

        // Unloaded clears the static field, so the next call creates a new window.
        _logWindow.Unloaded += LogWindowOnUnloaded;
      }
      else
      {
        _logWindow.Visibility = Visibility.Visible;
      }

      this.OnPropertyChanged();
    }

    private void LogWindowOnUnloaded(object sender, RoutedEventArgs routedEventArgs)
    {
      _logWindow.Unloaded -= LogWindowOnUnloaded;
      _logWindow = null;
    }

    private void ShowSettingsWindow()
    {
      if (_settingWindow == null)
      {
        _settingWindow = new SettingsWindow()
        {
            DataContext = this,
            Owner = Application.Current.MainWindow
        };
        _settingWindow.Show();
        _settingWindow.BringIntoView();

        _settingWindow.Unloaded += SettingsWindowOnUnloaded;
      }
      else
      {
        _settingWindow.Visibility = Visibility.Visible;
      }
    }

    private void CloseSettingsWindow()
    {
      // Hides rather than closes, so ShowSettingsWindow can show the same instance again.
      _settingWindow?.Hide();
    }

    private void SettingsWindowOnUnloaded(object sender, RoutedEventArgs routedEventArgs)
    {
      _settingWindow.Unloaded -= SettingsWindowOnUnloaded;
      _settingWindow = null;
      this.OnPropertyChanged(nameof(ShowSettingsWindow));
    }

    private void UpdateEffectivelyVisibleServiceId()
    {
      // Recomputes the visible id after a tab switch from whichever selection belongs to the new
      // tab.
      this.CurrentEffectivelyVisibleServiceId = this.ShowPortalOptions
          ? this._selectedService?.Id
          : this._selectedQuickConnectId;
    }

    /// <summary>
    /// Raised by SdaClient, possibly off the UI thread; BeginInvoke queues all work on the
    /// dispatcher and returns at once.
    /// </summary>
    private void SdaClientOnOnDisconnectHandler(SdaClient.DisconnectReason disconnectReason)
    {
      Application.Current.Dispatcher.BeginInvoke(
        new Action(() =>
        {
          var text = string.Format(
            Resources.ConnectorDisconnectedDueTo,
            _connectedService,
            DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString(),
            disconnectReason.GetErrorTextForDisconnectReason());
          _addLineToConnectionLog(text);

          // Order matters: the broken connection is signalled while _connectedService is still
          // set, then the client is disposed, then the countdown and retry timer start.
          if (_autoReconnect)
          {
            // this is for retaining the info in the log window
            ActiveConnectionText = text;

            Loggers.Connection.InfoFormat("starting reconnect timer on SdaDisconnect");

            const int initialInterval = 30;
            const int retryInterval = 60;

            TimeSpan initialIntervalTs = TimeSpan.FromSeconds(initialInterval);
            TimeSpan retryIntervalTs = TimeSpan.FromSeconds(retryInterval);

            // raise event for closing IPIP connections but is active connection already
            SignalBrokenActiveConnection();

            // _connectedService is left set, so IsConnected stays true and ConnectedStatus
            // switches to the lost-connection text once IsAutoReconnectActive becomes true.
            DisposeSdaClient();
            IsAutoReconnectActive = true;
            _addLineToConnectionLog(Resources.StartingAutoReconnect);
            SetRemainingTimerValue(initialIntervalTs);

            // The first attempt comes after 30 s, then every 60 s; a disconnect at t=0 gives
            // attempts at 30, 90 and 150 s until one succeeds or StopAutoReconnect runs.
            _reconnectTimer = new System.Threading.Timer(
              AutoReconnectCallback,
              null,
              initialIntervalTs,
              retryIntervalTs);
          }
          else
          {
            // Without auto-reconnect the session is torn down at once without asking.
            this.PerformDisconnect(true);
          }
        }),
        DispatcherPriority.Normal);
    }

    /// <summary>
    /// Runs on a thread-pool thread; Dispatcher.Invoke blocks until the UI work is done, so each
    /// attempt runs on the UI thread.
    /// </summary>
    private void AutoReconnectCallback(object state)
    {
      if (IsAutoReconnectActive)
      {
        Application.Current.Dispatcher.Invoke(() =>
          {
            const int retryInterval = 60;
            // Resets the countdown to 60 to match the timer period.
            SetRemainingTimerValue(new TimeSpan(0, 0, retryInterval));
            // _sdaClient is null after the disconnect, so CreateSdaClientAndConnect builds a fresh
            // client before this lambda runs; a failed attempt disposes it again and shows no
            // dialog.
            if (PerformConnectAndShowError(
              () => _sdaClient.Connect(
                _selectedService.Info.ServiceId,
                _userName,
                this.PasswordRetriever(),
                UserSettings.Default.SdaTimeout * 1000),
              "Reconnect",
              showMessageBoxes: false))
            {
              // The timer is stopped first; InitActiveConnection then writes the text and log
              // line, and SignalReconnectedActiveConnection replaces that ActiveConnection with
              // another one built from the same client.
              StopAutoReconnect();
              InitActiveConnection();
              SignalReconnectedActiveConnection();
            }
          });
      }
      else
      {
        // If the flag was cleared elsewhere, the pending timer is disposed on its next tick.
        StopAutoReconnect();
      }
    }

    private void StopAutoReconnect()
    {
      // Tolerates a missing timer, so every disconnect path can call this.
      if (_reconnectTimer != null)
      {
        _reconnectTimer.Dispose();
        _reconnectTimer = null;
      }

      IsAutoReconnectActive = false;
      // Also stops the countdown and sets it to zero.
      ResetTimerRemaining();
    }

    private void ApplyFilter()
    {
      // Case-insensitive substring match on each description's ToString; an empty filter uses the
      // full list as is.
      List<ServiceDescription> matching = string.IsNullOrEmpty(_serviceFilter) ? _allServiceInfos : _allServiceInfos.Where(s => s.ToString().ToLower().Contains((_serviceFilter.ToLower()))).ToList();

      if (_serviceOnlineOnly)
      {
        matching = matching.Where(s => s.Info.IsOnline).ToList();
      }

     // The collection is updated by difference so items that still match stay in place. With A, B,
     // C shown and only B matching, A and C are removed and nothing is added.
     List<ServiceDescription> noLongerMatching = AvailableServices.Where(s => !matching.Contains(s)).ToList();
      List<ServiceDescription> newMatches = matching.Where(s => !AvailableServices.Contains(s)).ToList();

      noLongerMatching.ForEach(s => AvailableServices.Remove(s));
      newMatches.ForEach(AvailableServices.Add);

      // If the selection was filtered out, the first remaining entry is selected; if nothing
      // remains, the old selection is kept.
      if (AvailableServices.Count > 0 && !AvailableServices.Contains(SelectedService))
      {
        SelectedService = AvailableServices[0];
      }

      this.OnPropertyChanged(nameof(this.ServiceFilter));
      this.OnPropertyChanged(nameof(this.ServiceOnlineOnly));
      this.OnPropertyChanged(nameof(this.AvailableServices));
    }

    private void PerformLogin()
    {
      // Checks run in order: empty name, no "@" in it, existing client, open session; each shows a
      // message and stops.
      if (string.IsNullOrEmpty(_userName))
      {
        MessageBox.Show(Resources.UserNameMustNotBeEmpty, Resources.ProductName);
        return;
      }

      // check if it seems to be a valid email address
      if (!_userName.Contains("@"))
      {
        MessageBox.Show(Resources.UserNameMustBeEMailAddress, Resources.ProductName);
        return;
      }

      if (_sdaClient != null)
      {
        // should not occur because Login button should not be accessible or architecture should be changed to object graph without login phase
        MessageBox.Show(Resources.SdaClientAlreadyCreated, Resources.ProductName);
        return;
      }

      if (this.IsConnected)
      {
        MessageBox.Show(Resources.ConnectionAlreadyEstablishedNoLoginPossible, Resources.ProductName);
        return;
      }

      // Both lists are cleared before the request, so a failed login leaves them empty.
      AvailableServices.Clear();
      _allServiceInfos.Clear();
      List<ServiceInfo> infos = null;
      // Creates the client if needed; on success it stays alive, which is what marks the user as
      // logged in.
      if (PerformConnectAndShowError(
        () => _sdaClient.GetUserServiceList(this.UserName, this.PasswordRetriever(), UserSettings.Default.SdaTimeout * 1000, out infos),
        "Login"))
      {
        UserSettings.Default.UserName = _userName;
        if (UserSettings.Default.SavePasswordOfLastUser)
        {
          UserSettings.SavePassword(this.PasswordRetriever());
        }
        else
        {
          UserSettings.ClearSavedPassword();
        }

        // A null service list is treated as empty.
        if (infos == null)
        {
          infos = new List<ServiceInfo>();
        }

        infos.Select(i => new ServiceDescription(i)).ToList().ForEach(s => _allServiceInfos.Add(s));
        _allServiceInfos.ForEach(AvailableServices.Add);
        var usernameSettings = UsernameSettings.Settings.GetSettings(_userName);
        if (AvailableServices.Count > 0)
        {
          // Restores the user's last used service by comparing Id.Id; otherwise the first entry is
          // selected.
          if (usernameSettings?.LastUsedId != null && AvailableServices.FirstOrDefault(s => s.Id.Id == usernameSettings.LastUsedId.Id) != null)
          {
            SelectedService = AvailableServices.First(s => s.Id.Id == usernameSettings.LastUsedId.Id);
          }
          else
          {
            SelectedService = AvailableServices[0];
          }

          // Reconciles the fresh list with the current filter text and online-only flag.
          ApplyFilter();
        }
      }

      // Runs even after a failed login so the UI reflects the client having been disposed.
      UpdateConnectionRelatedProperties();
    }

    private void RefreshServices()
    {
      // Stores the current selection as last used so the following login selects it again.
      if (SelectedService != null)
      {
        var userSettings = UsernameSettings.Settings[_userName];
        userSettings.LastUsedId = new ServiceId(SelectedService.Id.Id, false);
      }

      this.PerformLogout();
      this.PerformLogin();
    }

    private void UpdateConnectionRelatedProperties()
    {
      // Raises a change for each derived connection property in one place after any change of
      // state.
      this.OnPropertyChanged(nameof(this.IsLoginPossible));
      this.OnPropertyChanged(nameof(this.IsLogoutPossible));
      this.OnPropertyChanged("IsFilterVisible");
      this.OnPropertyChanged("IsRefreshPossible");
      this.OnPropertyChanged(nameof(this.IsLoginVisible));
      this.OnPropertyChanged("IsLogoutVisible");
      this.OnPropertyChanged(nameof(this.IsConnectVisible));
      this.OnPropertyChanged(nameof(this.IsDisconnectVisible));
      this.OnPropertyChanged(nameof(this.IsAccessTypeSwitchable));
      this.OnPropertyChanged(nameof(this.ActiveConnection));
      this.OnPropertyChanged(nameof(this.ConnectedWindowTitleSuffix));
      this.OnPropertyChanged(nameof(this.IsQuickConnected));
      this.OnPropertyChanged("IsNotQuickConnected");
      this.OnPropertyChanged(nameof(this.IsServiceAvailableAndSelectionChangeable));
      this.OnPropertyChanged(nameof(this.ConnectedStatus));
    }

    private void PerformLogout()
    {
      // Asks only while a session is open; declining leaves everything untouched.
      if (IsConnected)
      {
        var confirmResult = MessageBox.Show(
          Resources.AskLogoutClosesCurrentConnection,
          Resources.ProductName, 
          MessageBoxButton.YesNo);
        if (confirmResult != MessageBoxResult.Yes)
        {
          return;
        }
      }

      this.PerformDisconnect(true);
    }

    private void PerformConnect(bool isAutoReconnect)
    {
      if (_selectedService == null)
      {
        MessageBox.Show(
          Resources.SelectSdaConnectorForConnect, 
          Resources.ProductName, 
          MessageBoxButton.OK, 
          MessageBoxImage.Hand);
        return;
      }

      if (!_selectedService.Info.IsOnline)
      {
        MessageBox.Show(
          Resources.SdaConnectorOffline, 
          Resources.ProductName, 
          MessageBoxButton.OK, 
          MessageBoxImage.Exclamation);
        return;
      }

      // During auto-reconnect an existing session just ends the retries; otherwise the user is
      // told one is already open.
      if (this.IsConnected)
      {
        if (isAutoReconnect)
        {
          StopAutoReconnect();
        }
        else
        {
          MessageBox.Show(
            Resources.ConnectionToSdaConnectorAlreadyOpen, 
            Resources.ProductName, 
            MessageBoxButton.OK, 
            MessageBoxImage.Exclamation);
        }

        return;
      }

      // The reconnect branch shows no dialogs and does not record the connected service or the
      // last used id.
      if (isAutoReconnect)
      {
        if (PerformConnectAndShowError(
              () => _sdaClient.Connect(
                this._selectedService.Info.ServiceId,
                this._userName,
                this.PasswordRetriever(),
                UserSettings.Default.SdaTimeout * 1000),
              "Reconnect",
              showMessageBoxes: false))
        {
          StopAutoReconnect();
        }
      }
      else
      {
        if (
          this.PerformConnectAndShowError(
            () => _sdaClient.Connect(
              this._selectedService.Info.ServiceId,
              this._userName,
              this.PasswordRetriever(),
              UserSettings.Default.SdaTimeout * 1000),
            "Connect"))
        {
          // Records the connected id, then saves this service as the user's last used one.
          this.SetConnectedService(new ServiceId(_selectedService.Info.ServiceId, true));
          var usernameSettings = UsernameSettings.Settings[_userName];
          usernameSettings.LastUsedId = new ServiceId(SelectedService.Info.ServiceId, false);
          UsernameSettings.Save();
        }
      }
    }

    internal void PerformDisconnect(bool enforce = false)
    {
      // Stopped before the confirmation, so retries remain stopped even if the user declines.
      StopAutoReconnect();

      // Open proxy connections trigger a confirmation unless enforce is set.
      if (!enforce && _openProxyInfoList.Count > 0)
      {
        var confirmAnswer = MessageBox.Show(
          Resources.AskToShutdownActiveConnectionsOnDisconnect,
          Resources.ProductName,
          MessageBoxButton.YesNo,
          MessageBoxImage.Question);
        if (confirmAnswer != MessageBoxResult.Yes)
        {
          return;
        }
      }

      using (MouseService.GetWaitCursor())
      {
        // Clearing the connected service first logs the closure and clears ActiveConnection;
        // RemoveOpenedProxy(null) empties the whole static list; the client is disposed after
        // that.
        SetConnectedService(null);
        RemoveOpenedProxy(null);
        this.OnPropertyChanged(nameof(this.ActiveConnection));

        AvailableServices.Clear();
        _allServiceInfos.Clear();
        if (_sdaClient != null)
        {
          DisposeSdaClient();
        }

        UpdateConnectionRelatedProperties();
      }
    }

    private void SetConnectedService(ServiceId id = null, bool isQuickConnect = false)
    {
      // State is stored before any notification, so handlers see the new values.
      _connectedService = id;
      _quickConnected = isQuickConnect;

      OnPropertyChanged(nameof(IsConnected));
      OnPropertyChanged("IsFilterVisible");
      OnPropertyChanged("IsQuickConnectPossible");
      OnPropertyChanged("IsConnectPossible");

      // A new session builds its ActiveConnection; a closed one logs its disguised id and clears
      // the texts.
      if (_connectedService != null)
      {
        InitActiveConnection();
      }
      else
      {
        if (ActiveConnection != null)
        {
          _addLineToConnectionLog(string.Format(Resources.ConnectionClosedUsingService, ActiveConnection.DisguisedServiceId));
          ActiveConnectionText = string.Empty;
          ActiveConnection = null;
        }
      }

      UpdateConnectionRelatedProperties();
    }

    private void SignalBrokenActiveConnection()
    {
        // Built from the connected ServiceId rather than the client, because the client is
        // disposed right after this runs.
        ActiveConnection = new ActiveConnection(_connectedService);
        UpdateConnectionRelatedProperties();
    }

    private void SignalReconnectedActiveConnection()
    {
        // Built from the reconnected client so it reflects the new session.
        ActiveConnection = new ActiveConnection(_sdaClient);
        UpdateConnectionRelatedProperties();
    }

    private void InitActiveConnection()
    {
      // Needs _sdaClient to be set; the same text goes to ActiveConnectionText and the connection
      // log.
      ActiveConnection = new ActiveConnection(_sdaClient);
      ActiveConnectionText = string.Format(
        Resources.ConnectionEstablishedSinceViaIpToIp, 
        DateTime.Now.ToShortDateString(),
        DateTime.Now.ToShortTimeString(),
        LocalIpAddressHelper.GetLanIpAddress(),
        ActiveConnection.RemoteIp,
        _sdaClient.ServiceVersion);
      _addLineToConnectionLog(_activeConnectionText);
      Loggers.Connection.InfoFormat(
        "{0} with v={1} cap={2} connected via hub v={3}",
        ActiveConnection.DisguisedServiceId,
        _sdaClient.ServiceVersion,
        string.Join(", ", _sdaClient.ServiceCapabilities),
        _sdaClient.HubVersion);
    }

    private string ReadSdaConfig()
    {
      // The config file sits next to the executing assembly; a missing file throws inside
      // PerformConnectAndShowError's try, which reports it as an exception.
      string configPath = Path.Combine(
        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
        "SdaClient.conf");

      return File.ReadAllText(configPath);
    }

    private bool PerformConnectAndShowError(
      Func<SdaClient.ConnectResult> action, 
      string captionForError, 
      bool qcUsed = false, 
      bool showMessageBoxes = true)
    {
      // Starting from a failure value means an exception before the action returns still counts as
      // a failure and disposes the client.
      var connectResult = SdaClient.ConnectResult.SdaServerIoError;
      try
      {
        connectResult = CreateSdaClientAndConnect(action, captionForError, connectResult);

        if (connectResult != SdaClient.ConnectResult.Success)
        {
          LogSdaClientConnectError(captionForError, connectResult);

          // Auto-reconnect passes false here, so its failures are only logged.
          if (showMessageBoxes)
          {
            MessageBox.Show(
              connectResult.GetErrorTextForConnectResult(qcUsed),
              captionForError,
              MessageBoxButton.OK,
              MessageBoxImage.Hand);
          }
        }
      }
      catch (Exception ex)
      {
        LogSdaClientConnectException(captionForError, ex);

        if (showMessageBoxes)
        {
          MessageBox.Show(
            string.Format(Resources.LoginExceptionError, ex.Message),
            captionForError,
            MessageBoxButton.OK,
            MessageBoxImage.Hand);
        }
      }

      // Any failure disposes the client, so a failed connect after a login also ends the logged-in
      // state.
      if (connectResult != SdaClient.ConnectResult.Success)
      {
        if (_sdaClient != null)
        {
          using (MouseService.GetWaitCursor())
          {
            DisposeSdaClient();
          }
        }
      }

      return connectResult == SdaClient.ConnectResult.Success;
    }

    /// <summary>
    /// Placeholders {0} to {3} are caption, user, message and service; the service id is passed
    /// through DisguiseServiceId and is empty when none is visible.
    /// </summary>
    private void LogSdaClientConnectException(string captionForError, Exception ex)
    {
      Loggers.Connection.ErrorFormat(
        "exception in context {0} with service {3}, user {1}: {2}",
        captionForError,
        this._userName,
        ex.Message,
        this._currentEffectivelyVisibleServiceId == null
          ? string.Empty
          : SdaClient.DisguiseServiceId(this._currentEffectivelyVisibleServiceId.ToString()));
    }

    private void LogSdaClientConnectError(string captionForError, SdaClient.ConnectResult connectResult)
    {
      Loggers.Connection.ErrorFormat(
        "error in context {0} with service {3}, user {1}: {2}",
        captionForError,
        this._userName,
        connectResult,
        this._currentEffectivelyVisibleServiceId == null
          ? string.Empty
          : SdaClient.DisguiseServiceId(this._currentEffectivelyVisibleServiceId.ToString()));
    }

    /// <summary>
    /// The incoming connectResult is overwritten by the action's result.
    /// </summary>
    private SdaClient.ConnectResult CreateSdaClientAndConnect(
      Func<SdaClient.ConnectResult> action, 
      string captionForError, 
      SdaClient.ConnectResult connectResult)
    {
      using (MouseService.GetWaitCursor())
      {
        if (_sdaClient == null)
        {
          // Created lazily with the handler subscribed once for each client instance;
          // ExtendedLogging is applied through a static call.
          _sdaClient = new SdaClient(ReadSdaConfig());
          SdaClient.SetExtendedLogging(UserSettings.Default.ExtendedLogging);
          _sdaClient.OnDisconnectHandler += SdaClientOnOnDisconnectHandler;
        }

        // The elapsed time of the action alone is logged with its result.
        Stopwatch sw = new Stopwatch();
        sw.Start();
        connectResult = action();
        sw.Stop();
        Loggers.Connection.InfoFormat(
          "Server connect to {3} in context {0} took {1} ms with result {2}", 
          captionForError, 
          sw.ElapsedMilliseconds,
          connectResult,
          this._currentEffectivelyVisibleServiceId == null
            ? string.Empty
            : SdaClient.DisguiseServiceId(this._currentEffectivelyVisibleServiceId.ToString()));
      }

      return connectResult;
    }

    private void DisposeSdaClient()
    {
      if (_sdaClient == null)
      {
        return;
      }

      // Unsubscribing first means no disconnect event raised during Dispose reaches
      // SdaClientOnOnDisconnectHandler; the field is cleared before Dispose, so the rest of the
      // class sees no client from then on.
      _sdaClient.OnDisconnectHandler -= SdaClientOnOnDisconnectHandler;
      var sdaClient = _sdaClient;
      _sdaClient = null;
      sdaClient.Dispose();
    }
#endregion

#region ProxyConnectionInfo implementation
    /// <summary>
    /// Id is used to remove entries and Type to group them in ActiveConnectionTextWithSummary.
    /// </summary>
    internal struct ProxyConnectionInfo
    {
      public string Id;
      public string Type;
      public string Details;
    }

    /// <summary>
    /// Static, so all instances share one list of open proxies.
    /// </summary>
    private static List<ProxyConnectionInfo> _openProxyInfoList = new List<ProxyConnectionInfo>();
    private static readonly object _lock = new object();

    internal static void AddOpenedConnection(string id, string type, string details)
    {
      // Added under the lock; notifications are raised after the lock is released.
      lock (_lock)
      {
        _openProxyInfoList.Add(new ProxyConnectionInfo { Id = id, Type = type, Details = details });
      }

      if (_current != null)
      {
        _current.OnPropertyChanged(nameof(ActiveConnectionTextWithSummary));
        _current.OnPropertyChanged("ActiveConnectionTextDetails");
      }
    }

    internal static void RemoveOpenedProxy(string id)
    {
      lock (_lock)
      {
        // A null id removes every entry; otherwise every entry with that id is removed, duplicates
        // included.
        _openProxyInfoList.RemoveAll(i => i.Id == id || id == null);
      }

      if (_current != null)
      {
        _current.OnPropertyChanged(nameof(ActiveConnectionTextWithSummary));
        _current.OnPropertyChanged("ActiveConnectionTextDetails");
      }
    }

    internal void AddLineToConnectionLog(string text)
    {
      _addLineToConnectionLog(text);
    }
#endregion

    private void CheckTiming()
    {
      // Without a resolver on the active connection, this only logs an error and returns.
      if (this.ActiveConnection?.Client?.Resolver == null)
      {
        Loggers.Connection.Error("cal to CheckTiming with no connection active");
        return;
      }

      StringBuilder builder = new StringBuilder(Environment.NewLine);
      builder.AppendLine(string.Format(Resources.CommunicationCheck, ActiveConnection.DisguisedServiceId));
      builder.AppendLine();

      using (MouseService.GetWaitCursor())
      {
        Stopwatch sw = new Stopwatch();
        sw.Start();
        // An empty host-name lookup is timed as one round trip to the connector.
        this.ActiveConnection.Client.Resolver.GetHostByNameSync(string.Empty, UserSettings.Default.SdaTimeout * 1000);
        sw.Stop();
        var singleLatencyTime = sw.Elapsed;

        UdpLatencyTester latencyTester = new UdpLatencyTester(this.ActiveConnection.Client);

        // A failed run throws SdaException, which this method does not catch.
        if (!latencyTester.Run(20, 100))
        {
          throw new SdaException(Resources.ErrorPerformingCommunicationCheck);
        }

        builder.AppendFormat(Resources.SingleSdaConnectorRoundtrip, (int)singleLatencyTime.TotalMilliseconds);
        builder.AppendLine();
        builder.AppendLine();

        builder.AppendFormat(Resources.UdpSdaConnectorRoundtrip, latencyTester.ActualTelegramCount);
        builder.AppendLine();
        builder.AppendFormat(Resources.UdpRoundtripAverage, (int)latencyTester.AverageDuration.TotalMilliseconds);
        builder.AppendLine();
        builder.AppendFormat(Resources.UdpRoundtripMinimum, (int)latencyTester.MinDuration.TotalMilliseconds);
        builder.AppendLine();
        builder.AppendFormat(Resources.UdpRoundtripMaximum, (int)latencyTester.MaxDuration.TotalMilliseconds);
        builder.AppendLine();
      }

      // The same report goes to the connection log and a message box.
      this._addLineToConnectionLog?.Invoke(builder.ToString());
      MessageBox.Show(builder.ToString(), Resources.ProductName);
    }

    #region Countdown handling for display in log window
    private readonly Timer _currentRuntimeTimer = new Timer();
    /// <summary>
    /// Seconds left until the next reconnect attempt, shown through TimeToReconnect.
    /// </summary>
    private TimeSpan _timerRemaining = new TimeSpan(0, 0, 0, 0);

    private void ResetTimerRemaining()
    {
      // Zeroes the value and stops the tick timer.
      this._timerRemaining = new TimeSpan(0, 0, 0, 0);
      this._currentRuntimeTimer.Stop();
    }

    private void SetRemainingTimerValue(TimeSpan remainingTime)
    {
      // Resetting first makes the result equal remainingTime, e.g. 30 s, rather than adding to the
      // old value.
      ResetTimerRemaining();
      this._timerRemaining = this._timerRemaining.Add(remainingTime);
      this.OnPropertyChanged(nameof(this.TimeToReconnect));
      this._currentRuntimeTimer.Start();
    }

    private void RuntimeTimerTick(object sender, EventArgs e)
    {
      // Each one-second tick subtracts one second, e.g. 30 becomes 29, and notifies
      // TimeToReconnect.
      this._timerRemaining = this._timerRemaining.Subtract(new TimeSpan(0, 0, 0, 1));
      this.OnPropertyChanged(nameof(this.TimeToReconnect));
    }
    #endregion
  }
}
