/*
 * Code-behind of the main window. It restores and saves window placement, sets the window icon and
 * re-activates the main window. It also runs the close and shutdown sequence over the event
 * aggregator. On close, the window asks the work-in-progress service whether to cancel. If the
 * close goes ahead, it publishes GptShutdownEvent with the current project Id. The window itself
 * subscribes to that event: the handler saves the window settings and shuts the application down.
 * GptShutdownRequestEvent instead triggers a Close, which goes through the same OnClosing check.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using Selsatia.Sollemex.Core.Common;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.ViewModel;
using Microsoft.Practices.Prism.Events;

namespace Selsatia.Sollemex
{
    public partial class Shell
    {
        private readonly AutoResetEvent triggerDisableUiEvent = new AutoResetEvent(false);
        private readonly IEventAggregator eventAggregator;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly ISettingsModel settingsModel;
        private readonly IWorkInProgressService workInProgressService;

        public Shell(ShellViewModel viewModel, ICurrentProjectProvider currentProjectProvider, IEventAggregator eventAggregator, ISettingsModel settingsModel, IWorkInProgressService workInProgressService)
        {
            this.settingsModel = settingsModel;
            this.workInProgressService = workInProgressService;
            this.currentProjectProvider = currentProjectProvider;
            this.eventAggregator = eventAggregator;
            // The handlers are subscribed before InitializeComponent, so a shutdown published from
            // here on reaches this window.
            this.eventAggregator.GetEvent<GptShutdownEvent>().Subscribe(param => { OnGptShutDownEvent(); });
            this.eventAggregator.GetEvent<GptShutdownRequestEvent>().Subscribe(param => { OnObvobexShutdownRequestEvent(); });

            this.InitializeComponent();
            this.DataContext = viewModel;

            ServiceViewModelCollection.EnableServiceEventing = true;

            AdornerWindowHelper.Initialize();

            // The mouse hook handler runs once: it stops the hook at the end, so only the next
            // mouse event collapses the drag window.
            MouseHook.MouseEvent += MouseHookMouseEvent;
            Application.Current.MainWindow.IsEnabledChanged += MainWindowIsEnabledChanged;
            Application.Current.MainWindow.ContentRendered += MainWindowContentRendered;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The AutoResetEvent is signalled on every close attempt, even one that is then
            // cancelled.
            this.triggerDisableUiEvent.Set();

            // A true result from Check cancels the close. In that case, nothing is published and
            // the base handler is skipped.
            e.Cancel = this.workInProgressService.Check(false);
            if (!e.Cancel)
            {
                this.eventAggregator.GetEvent<GptShutdownEvent>().Publish(new ShutdownEventArgs(this.currentProjectProvider.GetCurrentProjectId()));
                base.OnClosing(e);
            }
        }

        private void MainWindowContentRendered(object sender, EventArgs e)
        {
            this.ActivateMainWindow();
        }

        private void MainWindowIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is a boxed bool, so Equals(true) matches only when the window becomes
            // enabled again, for example after a modal state disables it.
            if (e.NewValue.Equals(true))
            {
                this.ActivateMainWindow();
            }
        }

        private void ActivateMainWindow()
        {
            // Both guards matter because these handlers are event-driven and can fire while the
            // application or its main window is not set.
            if (Application.Current == null || Application.Current.MainWindow == null)
            {
                return;
            }

            // Activate brings the window to the front. Focus and Keyboard.Focus then make sure
            // keystrokes go to it.
            Application.Current.MainWindow.Activate();
            Application.Current.MainWindow.Focus();
            System.Windows.Input.Keyboard.Focus(Application.Current.MainWindow);
        }

        private void MouseHookMouseEvent(object sender, EventArgs e)
        {
            AdornerWindowHelper.CollapseDragWindow();
            MouseHook.Stop();
        }

        private void OnGptShutDownEvent()
        {
            this.SetMainWindowSettings();
            Application.Current.Shutdown();
        }

        private void OnObvobexShutdownRequestEvent()
        {
            this.MainWindow.Close();
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // Placement is restored during initialization, before the window is first shown.
            LoadMainWindowSettings();

            var bitmapDecoder = BitmapDecoder.Create(new Uri("pack://application:,,,/Sollemex.Style;component/Software.ico"), BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default);
            // This picks the 16-wide frame of the icon. If the icon has no such frame, the whole
            // icon file is loaded through a BitmapImage instead.
            var bitmapFrame = bitmapDecoder.Frames.FirstOrDefault(f => f.Width == 16);
            if (bitmapFrame != null)
            {
                this.Icon = bitmapFrame;
            }
            else
            {
                var defaultIcon = new BitmapImage();
                defaultIcon.BeginInit();
                defaultIcon.UriSource = new Uri("pack://application:,,,/Sollemex.Style;component/Software.ico");
                defaultIcon.EndInit();
                this.Icon = defaultIcon;
            }
        }

        private void WindowLoaded(object sender, EventArgs e)
        {
            WpfHelperHacks.SetAlignment();
        }

        private void LoadMainWindowSettings()
        {
            // Without a user name, the window is always maximized. The current screen width is
            // only stored in memory here and is persisted later by SetMainWindowSettings.
            if (!IsUserName())
            {
                Application.Current.MainWindow.WindowState = WindowState.Maximized;
                Universal.Properties.Settings.Default.VirtualScreenWidth = SystemParameters.VirtualScreenWidth;
                return;
            }

            // A stored width of 0 means no placement was ever saved. A differing width means the
            // monitor setup changed, for example 3840 saved and 1920 now, so the saved coordinates
            // may be off-screen and the window is maximized instead. The int casts ignore
            // fractional differences, so 1920.4 and 1920 count as equal.
            if ((int)Universal.Properties.Settings.Default.VirtualScreenWidth == 0 ||
                (int)Universal.Properties.Settings.Default.VirtualScreenWidth != (int)SystemParameters.VirtualScreenWidth)
            {
                Application.Current.MainWindow.WindowState = WindowState.Maximized;
                return;
            }

            Application.Current.MainWindow.Height = Universal.Properties.Settings.Default.WindowHeight;
            Application.Current.MainWindow.Left = Universal.Properties.Settings.Default.WindowLeft;
            Application.Current.MainWindow.Top = Universal.Properties.Settings.Default.WindowTop;
            Application.Current.MainWindow.Width = Universal.Properties.Settings.Default.WindowWidth;
            Application.Current.MainWindow.WindowState = Universal.Properties.Settings.Default.WindowState;
        }

        private bool IsUserName()
        {
            // UserName must not be null here, or Trim throws. " \r\n " trims to empty and gives
            // false, while "a\r\nb" becomes "ab" and gives true.
            var userName = settingsModel.UserName;
            userName = userName.Trim();
            userName = userName.Replace("\r\n", string.Empty);

            return !string.IsNullOrEmpty(userName);
        }

        private void SetMainWindowSettings()
        {
            Universal.Properties.Settings.Default.VirtualScreenWidth = SystemParameters.VirtualScreenWidth;
            Universal.Properties.Settings.Default.WindowHeight = Application.Current.MainWindow.Height;
            Universal.Properties.Settings.Default.WindowLeft = Application.Current.MainWindow.Left;
            Universal.Properties.Settings.Default.WindowTop = Application.Current.MainWindow.Top;
            Universal.Properties.Settings.Default.WindowWidth = Application.Current.MainWindow.Width;
            // A minimized window is stored as Normal, so the next start does not open minimized.
            Universal.Properties.Settings.Default.WindowState = Application.Current.MainWindow.WindowState == WindowState.Minimized ? WindowState.Normal : Application.Current.MainWindow.WindowState;
            Universal.Properties.Settings.Default.Save();
        }
    }
}
