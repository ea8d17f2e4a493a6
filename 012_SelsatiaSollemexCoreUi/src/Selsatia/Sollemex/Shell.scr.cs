/*
 * Code behind for the main window: it sets the view model as data context, subscribes to shutdown
 * events, and restores and saves window placement through user settings. A close passes through
 * OnClosing, which lets the work-in-progress service cancel it and otherwise publishes
 * GptShutdownEvent. The handler for that event is routed through Dispatch, saves the window
 * settings and shuts the application down. The main window is reactivated whenever it finishes
 * rendering or becomes enabled again. A left click on a plain area moves focus to the window
 * itself.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Core.Ui.ViewModel;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Properties;
using Prism.Events;
using GptShutdownRequestEvent = Selsatia.Sollemex.Core.Contracts.GptShutdownRequestEvent;

namespace Selsatia.Sollemex
{
    /// <summary>
    /// Code behind of the main window.
    /// <para>Don't add anything to this class! It's code behind.</para>
    /// Everything has to go inside the viewmodel. Otherwise the applicationcore won't be testable anymore.
    /// </summary>
    public partial class Shell
    {
        #region member variables

        private readonly IEventAggregator eventAggregator;
        private readonly ISettingsModel settingsModel;
        /// <summary>
        /// Lazy, so the service is resolved only when the window first closes in OnClosing.
        /// </summary>
        private readonly Lazy<IWorkInProgressService> workInProgressService;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Shell"/> class.
        /// </summary>
        /// <param name="viewModel">The viewmodel, which contains logic and instances, which are irrelevant for the view from a technical point of view</param>
        /// <param name="eventAggregator">The event aggregator to listen to the shutdown event.</param>
        /// <param name="settingsModel">The user settings</param>
        /// <param name="workInProgressService">Handles loading, save and delete states</param>
        public Shell(ShellViewModel viewModel, IEventAggregator eventAggregator, ISettingsModel settingsModel, Lazy<IWorkInProgressService> workInProgressService)
        {
            this.settingsModel = settingsModel;
            this.workInProgressService = workInProgressService;
            this.eventAggregator = eventAggregator;
            // The handler goes through Dispatch at normal priority because it touches window
            // properties and Application.Current.
            this.eventAggregator.GetEvent<GptShutdownEvent>().Subscribe(param => Dispatch.Action(this.OnGptShutDownEvent, DispatcherPriority.Normal, false));
            this.eventAggregator.GetEvent<GptShutdownRequestEvent>().Subscribe(param => this.OnObvobexShutdownRequestEvent());
            // DataContext is set before InitializeComponent so bindings created while the XAML
            // loads see the view model at once.
            DataContext = viewModel;
            this.InitializeComponent();

            AdornerWindowHelper.Initialize();
            MouseHook.MouseEvent += this.MouseHookMouseEvent;
            Application.Current.MainWindow.IsEnabledChanged += this.MainWindowIsEnabledChanged;
            Application.Current.MainWindow.ContentRendered += this.MainWindowContentRendered;
            this.PreviewMouseLeftButtonDown += this.Window_MouseLeftButtonDown;
            // Counts the running processes whose name contains the product name, so each open
            // instance gets its own automation id, for example "ObvobexMainWindow - 2" when two are
            // running.
            var value = Process.GetProcesses().Where(p => p.ProcessName.Contains("Selsatia Project Assistant")).Count();
            this.SetValue(AutomationProperties.AutomationIdProperty, string.Format("ObvobexMainWindow - {0}", value));
        }

        #region overrides and member methods

        protected override void OnClosing(CancelEventArgs e)
        {
            // The event is set before the cancel check, so it is signalled even when the close is
            // then cancelled.
            this.triggerDisableUiEvent.Set();
            // A true result cancels the close, so the shutdown event below is published only when
            // closing may go on.
            e.Cancel = this.workInProgressService.Value.CheckCanCloseObvobex();
            if (e.Cancel)
            {
                return;
            }

            // This reaches the handler subscribed in the constructor, which saves window settings
            // and shuts the application down.
            this.eventAggregator.GetEvent<GptShutdownEvent>().Publish(new ShutdownEventArgs());

            base.OnClosing(e);
        }

        private void MainWindowContentRendered(object sender, EventArgs e)
        {
            this.ActivateMainWindow();
        }

        private void MainWindowIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is boxed, so Equals compares the value. Only a change to enabled
            // reactivates the window.
            if (!e.NewValue.Equals(true))
            {
                return;
            }

            this.ActivateMainWindow();

        }

        private void ActivateMainWindow()
        {
            // Either may be null, in which case there is nothing to activate.
            if (Application.Current == null || Application.Current.MainWindow == null)
            {
                return;
            }

            Application.Current.MainWindow.Activate();
            Application.Current.MainWindow.Focus();
            Keyboard.Focus(Application.Current.MainWindow);
            AdornerWindowHelper.Activate();
        }

        private void MouseHookMouseEvent(object sender, EventArgs e)
        {
            // The first mouse event after the hook starts collapses the drag window and stops the
            // hook, so each start handles exactly one event.
            AdornerWindowHelper.CollapseDragWindow();
            MouseHook.Stop();
        }

        private void OnGptShutDownEvent()
        {
            // Settings are saved before Shutdown while the main window can still be read.
            // SetMainWindowSettings saves nothing if it is already gone.
            this.SetMainWindowSettings();
            Application.Current?.Shutdown();
        }

        private void OnObvobexShutdownRequestEvent()
        {
            this.MainWindow.Close();
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            this.LoadMainWindowSettings();
            var iconLocation = new Uri(@"pack://application:,,,/Sollemex.Style;component/Software.ico", UriKind.Absolute);

            // The icon file can hold several sizes. The first frame 16 pixels wide is taken, and
            // DelayCreation postpones decoding until a frame is used.
            var favicon = BitmapDecoder.Create(iconLocation, BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default).Frames
                .FirstOrDefault(f => f.Width == 16);

            if (favicon != null)
            {
                this.Icon = favicon;
                return;
            }

            // Without a 16-pixel frame, the same icon URI is loaded whole as a BitmapImage.
            var biSrcDrawing = new BitmapImage();
            biSrcDrawing.BeginInit();
            biSrcDrawing.UriSource = new Uri("pack://application:,,,/Sollemex.Style;component/Software.ico");
            biSrcDrawing.EndInit();
            this.Icon = biSrcDrawing;
        }

        private void LoadMainWindowSettings()
        {
            if (!this.IsUserName())
            {
                // No user name set --> Show window maximized and save Screen Width
                Application.Current.MainWindow.WindowState = WindowState.Maximized;
                Settings.Default.VirtualScreenWidth = SystemParameters.VirtualScreenWidth;
                return;
            }

            // Screen width not equals to saved screen width or settings.Default.WindowState == Maximized
            // --> new monitor detected or window was last saved as 'Maximized' -> Open window maximized for consistant UI appearance
            if ((int)Settings.Default.VirtualScreenWidth == 0 || (int)Settings.Default.VirtualScreenWidth != (int)SystemParameters.VirtualScreenWidth || Properties.Settings.Default.WindowState == WindowState.Maximized)
            {
                // Widths are cast to int before comparing, so a saved 1920.4 and a current 1920
                // count as equal, while a saved 3840 against a current 1920 opens maximized. A
                // saved 0 means no width was recorded.
                Application.Current.MainWindow.WindowState = WindowState.Maximized;
            }
            else
            {
                // Bounds are applied before WindowState so a Normal state uses the restored size
                // and position.
                Application.Current.MainWindow.Height = Settings.Default.WindowHeight;
                Application.Current.MainWindow.Left = Settings.Default.WindowLeft;
                Application.Current.MainWindow.Top = Settings.Default.WindowTop;
                Application.Current.MainWindow.Width = Settings.Default.WindowWidth;
                // Reaching here means the saved state is not Maximized. SetMainWindowSettings
                // stores Minimized as Normal, so a state it saved never makes the window start
                // minimized.
                Application.Current.MainWindow.WindowState = Properties.Settings.Default.WindowState;
            }
        }

        private bool IsUserName()
        {
            // Whitespace-only names such as "   " trim to empty and count as no user name, which
            // skips restoring placement.
            return !string.IsNullOrEmpty(this.settingsModel.UserName.Trim().Replace("\r\n", string.Empty));
        }

        private void SetMainWindowSettings()
        {
            if (Application.Current?.MainWindow != null)
            {
                Settings.Default.VirtualScreenWidth = SystemParameters.VirtualScreenWidth;
                Settings.Default.WindowHeight = Application.Current.MainWindow.Height;
                Settings.Default.WindowLeft = Application.Current.MainWindow.Left;
                Settings.Default.WindowTop = Application.Current.MainWindow.Top;
                Settings.Default.WindowWidth = Application.Current.MainWindow.Width;
                // A minimized window is stored as Normal so the next start opens visibly.
                Properties.Settings.Default.WindowState = Application.Current.MainWindow.WindowState == WindowState.Minimized ? WindowState.Normal : Application.Current.MainWindow.WindowState;
                // Bounds are written to Settings.Default and the state to
                // Properties.Settings.Default, so both are saved.
                Settings.Default.Save();
                Properties.Settings.Default.Save();
            }
        }
        #endregion

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            (DataContext as ShellViewModel)?.SetCommands();
            WpfHelperHacks.SetAlignment();
        }

        /// <summary>
        /// Auto-reset: each Set releases one waiting thread, and the event then returns to
        /// unsignalled.
        /// </summary>
        private readonly AutoResetEvent triggerDisableUiEvent = new AutoResetEvent(false);

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Double clicks, clicks on the already focused element, clicks inside a menu item and
            // clicks in a text box's inner view keep their normal focus handling. Any other click
            // gives focus to the window itself.
            if (e.ClickCount > 1 || e.Source == Keyboard.FocusedElement || this.GetMenuItem(e.OriginalSource) != null || this.CheckIsTextBoxView(e.OriginalSource))
            {
                return;
            }

            FocusManager.SetFocusedElement(this, this);
        }

        private bool CheckIsTextBoxView(object visualOrVisualParent)
        {
            // TextBoxView is internal to WPF, so it can only be matched by its full type name.
            return visualOrVisualParent.GetType().FullName == "System.Windows.Controls.TextBoxView";
        }

        private MenuItem GetMenuItem(object visualOrVisualParent)
        {
            // Walks up the visual tree from the click source. A non-null result means the click
            // landed inside a MenuItem.
            return UiHelper.GetVisualParent<MenuItem>(visualOrVisualParent, null);
        }
    }
}
