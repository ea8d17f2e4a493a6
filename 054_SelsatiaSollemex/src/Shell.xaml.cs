namespace Selsatia.Sollemex
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

    using Core.Contracts;
    using Core.Contracts.WorkInProgress;

    using CustomControls;
    using Interactivity;
    using Prism.Events;

    using ViewModel;

    /// <summary>
    /// Interaction logic for Shell.xaml
    /// </summary>
    public partial class Shell : SelsatiaWindowShell
    {
        private readonly IEventAggregator eventAggregator;

        private readonly ICurrentProjectProvider currentProjectProvider;

        private readonly Universal.Interfaces.Core.ISettingsModel settingsModel;

        private readonly IWorkInProgressService workInProgressService;

        private readonly System.Threading.AutoResetEvent triggerDisableUiEvent = new System.Threading.AutoResetEvent(false);

        private System.Collections.Generic.List<string> inputBuffer = new System.Collections.Generic.List<string>();

        public Shell(ShellViewModel viewModel, ICurrentProjectProvider currentProjectProvider, IEventAggregator eventAggregator, Universal.Interfaces.Core.ISettingsModel settingsModel, IWorkInProgressService workInProgressService)
        {
            this.settingsModel = settingsModel;

            this.workInProgressService = workInProgressService;

            this.currentProjectProvider = currentProjectProvider;

            this.eventAggregator = eventAggregator;
            this.eventAggregator
                .GetEvent<GptShutdownEvent>()
                .Subscribe(param => this.OnGptShutDownEvent());
            this.eventAggregator
                .GetEvent<GptShutdownRequestEvent>()
                .Subscribe(param => this.OnObvobexShutdownRequestEvent());

            this.DataContext = viewModel;

            // InitializeComponent raises Initialized, so WindowInitialized runs inside this call.
            // The settings model must already be assigned for IsUserName, and DataContext set
            // first lets bindings see the view model from the start.
            this.InitializeComponent();

            AdornerWindowHelper.Initialize();
            MouseHook.MouseEvent += this.MouseHookMouseEvent;
            // Application.Current.MainWindow must already be set here, or these subscriptions
            // throw.
            Application.Current.MainWindow.IsEnabledChanged += this.MainWindowIsEnabledChanged;
            Application.Current.MainWindow.ContentRendered += this.MainWindowContentRendered;
            this.PreviewKeyDown += this.Shell_PreviewKeyDown;
            this.PreviewMouseLeftButtonDown += this.Window_MouseLeftButtonDown;

            // The count of processes whose name contains this text (case-sensitive) goes into the
            // automation id, e.g. 2 gives "ObvobexMainWindow - 2", so UI automation can tell running
            // instances apart.
            var process = Process.GetProcesses().Where(p => p.ProcessName.Contains("Selsatia Project Assistant"));
            this.SetValue(AutomationProperties.AutomationIdProperty, string.Format("ObvobexMainWindow - {0}", process.Count()));
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The AutoResetEvent is signalled before the close check; it releases one waiting
            // thread and then resets itself.
            this.triggerDisableUiEvent.Set();
            // CheckCanCloseObvobex's result becomes the cancel flag, so true keeps the window open;
            // the shutdown event and base.OnClosing run only when closing goes ahead.
            e.Cancel = this.workInProgressService.CheckCanCloseObvobex();
            if (!e.Cancel)
            {
                // This window's own subscription receives this event and saves the window
                // placement before calling Application.Shutdown.
                this.eventAggregator.GetEvent<GptShutdownEvent>().Publish(new ShutdownEventArgs());
                base.OnClosing(e);
            }
        }

        private void Shell_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void MainWindowContentRendered(object sender, EventArgs e)
        {
            this.ActivateMainWindow();
        }

        private void MainWindowIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is a boxed bool, so Equals compares the value. Focus is restored only when
            // the window becomes enabled again.
            if (e.NewValue.Equals(true))
            {
                this.ActivateMainWindow();
            }
        }

        private void ActivateMainWindow()
        {
            // During shutdown the application or its main window can already be gone.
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
            // If drag window is collapsed, mouse move events are not more necessary (drag operation by mouse moves)
            // but also not with an expanded drag window, WPF is just not up-to-date
            //      (e.g. on an instantly released mouse down while moving and even an inner listView selection rectangle is recognized in this case)
            // This should be handled (before) when mouse was hit up
            AdornerWindowHelper.CollapseDragWindow();

            // Hook is no longer needed
            MouseHook.Stop();
        }

        private void OnGptShutDownEvent()
        {
            this.SetMainWindowSettings();
            // Settings are saved first because Shutdown ends the application.
            Application.Current.Shutdown();
        }

        private void OnObvobexShutdownRequestEvent()
        {
            this.MainWindow.Close();
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            this.LoadMainWindowSettings();
            
            var uri = new Uri("pack://application:,,,/Sollemex.Style;component/Software.ico");
            // Only the 16-pixel frame of the .ico is taken; if there is none, the whole file is
            // loaded and WPF picks the frame.
            var iconFrame = BitmapDecoder.Create(uri, BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default).Frames.FirstOrDefault(f => f.Width == 16);

            if (iconFrame != null)
            {
                this.Icon = iconFrame;
            }
            else
            {
                var bi = new BitmapImage();
                bi.BeginInit();
                bi.UriSource = uri;
                bi.EndInit();
                this.Icon = bi;
            }
        }

        private void WindowLoaded(object sender, EventArgs e)
        {
            WpfHelperHacks.SetAlignment();
        }

        /// <summary>
        /// Loads the main window settings.
        /// </summary>
        private void LoadMainWindowSettings()
        {
            if (!this.IsUserName())
            {
                // Without a user name the window always starts maximized, and the current screen
                // width is recorded for the next save.
                Application.Current.MainWindow.WindowState = WindowState.Maximized;
                Universal.Properties.Settings.Default.VirtualScreenWidth = SystemParameters.VirtualScreenWidth;
            }
            else if ((int)Universal.Properties.Settings.Default.VirtualScreenWidth == 0 || (int)Universal.Properties.Settings.Default.VirtualScreenWidth != (int)SystemParameters.VirtualScreenWidth
                || Universal.Properties.Settings.Default.WindowState == WindowState.Maximized)
            {
                // Maximize when no width is stored, when the virtual screen width differs
                // (compared as integers, e.g. 3840 stored vs 1920 now), or when the last state was
                // maximized, so stored coordinates that may now be off screen are not applied.
                Application.Current.MainWindow.WindowState = WindowState.Maximized;
            }
            else
            {
                // Only a stored state other than Maximized reaches this branch; the bounds are
                // applied before the state.
                Application.Current.MainWindow.Height = Universal.Properties.Settings.Default.WindowHeight;
                Application.Current.MainWindow.Left = Universal.Properties.Settings.Default.WindowLeft;
                Application.Current.MainWindow.Top = Universal.Properties.Settings.Default.WindowTop;
                Application.Current.MainWindow.Width = Universal.Properties.Settings.Default.WindowWidth;
                Application.Current.MainWindow.WindowState = Universal.Properties.Settings.Default.WindowState;
            }
        }

        /// <summary>
        /// Gets a value indicating whether it is the user name.
        /// </summary>
        /// <returns>
        /// <c>true</c> if it is the user name; <c>false</c> otherwise.
        /// </returns>
        private bool IsUserName()
        {
            // UserName must not be null. Empty, whitespace-only or CRLF-only names count as no
            // user.
            return !string.IsNullOrEmpty(this.settingsModel.UserName.Trim().Replace("\r\n", string.Empty));
        }

        /// <summary>
        /// Sets the main window settings.
        /// </summary>
        private void SetMainWindowSettings()
        {
            Universal.Properties.Settings.Default.VirtualScreenWidth = SystemParameters.VirtualScreenWidth;
            Universal.Properties.Settings.Default.WindowHeight = Application.Current.MainWindow.Height;
            Universal.Properties.Settings.Default.WindowLeft = Application.Current.MainWindow.Left;
            Universal.Properties.Settings.Default.WindowTop = Application.Current.MainWindow.Top;
            Universal.Properties.Settings.Default.WindowWidth = Application.Current.MainWindow.Width;
            Universal.Properties.Settings.Default.WindowState = Application.Current.MainWindow.WindowState == WindowState.Minimized ? WindowState.Normal : Application.Current.MainWindow.WindowState;
            Universal.Properties.Settings.Default.Save();
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ShellViewModel)?.SetCommands();
        }

        /// <summary>
        /// Handles the MouseLeftButtonDown event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // If no special/edge-case, skip further checks
            if (e.ClickCount > 1 || e.Source == Keyboard.FocusedElement || UiHelper.GetVisualParent<MenuItem>(e.OriginalSource) != null
                || e.OriginalSource.GetType().FullName == "System.Windows.Controls.TextBoxView")
            {
                // Double clicks, clicks on the focused element, menu items and text box contents
                // keep their focus.
                return;
            }

            // Set focused element to this (main window) if not clicked on hot/cold/popup menu item
            FocusManager.SetFocusedElement(this, this);
        }
    }
}
