/*
 * Hosts the main application window and coordinates its shutdown and its saved size and position.
 * Closing the window first asks the work-in-progress service whether to cancel. If not, it
 * publishes GptShutdownEvent, whose handler, subscribed in the constructor, saves the window
 * bounds to the user settings and shuts the application down. At initialization the window
 * restores those saved bounds, or maximizes when no user name is set or the screen layout has
 * changed, and it picks a 16-unit icon frame.
 */
namespace Selsatia.Sollemex
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media.Imaging;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
    using Selsatia.Sollemex.Interactivity;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Interfaces.Core;
    using Selsatia.Sollemex.Universal.Properties;
    using Selsatia.Sollemex.ViewModel;

    using global::Sollemex.LegacyModule.Common;

    using Microsoft.Practices.Prism.Events;

    using WindowState = System.Windows.WindowState;

    /// <summary>
    /// Interaction logic for shell.xaml
    /// This is the main window.
    /// </summary>
    public partial class Shell
    {
        /// <summary>
        /// The trigger disable ui event.
        /// </summary>
        private readonly System.Threading.AutoResetEvent triggerDisableUiEvent = new System.Threading.AutoResetEvent(false);

        /// <summary>
        /// The event aggregator.
        /// </summary>
        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// The project service provider.
        /// </summary>
        private readonly ICurrentProjectProvider currentProjectProvider;

        private readonly ISettingsModel settingsModel;

        private readonly IWorkInProgressService workInProgressService;

        /// <summary>
        ///   Initializes a new instance of the <see cref = "Shell" /> class.
        /// </summary>
        /// <param name = "viewModel">
        /// The view model.
        /// </param>
        /// <param name="currentProjectProvider">
        /// The current Project Provider
        /// </param>
        /// <param name="eventAggregator">
        /// The event Aggregator.
        /// </param>
        public Shell(ShellViewModel viewModel, ICurrentProjectProvider currentProjectProvider, IEventAggregator eventAggregator, ISettingsModel settingsModel, IWorkInProgressService workInProgressService)
        {
            this.settingsModel = settingsModel;
            this.workInProgressService = workInProgressService;
            this.currentProjectProvider = currentProjectProvider;

            this.eventAggregator = eventAggregator;
            // Both shutdown events are subscribed before the view is built; their payloads are
            // ignored.
            this.eventAggregator.GetEvent<GptShutdownEvent>().Subscribe(param => this.OnGptShutDownEvent());
            this.eventAggregator.GetEvent<GptShutdownRequestEvent>().Subscribe(param => this.OnObvobexShutdownRequestEvent());

            this.InitializeComponent();
            this.DataContext = viewModel;

            // Sets a static flag, so service eventing is switched on for every
            // ServiceViewModelCollection, not only this window's.
            ServiceViewModelCollection.EnableServiceEventing = true;
        }

        /// <summary>
        /// The on closing.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Releases one thread waiting on this event, if any; this happens even when the close
            // is cancelled below.
            this.triggerDisableUiEvent.Set();

            // A true result from Check cancels the close, and then no shutdown event is published.
            e.Cancel = this.workInProgressService.Check(false);

            if (!e.Cancel)
            {
                // Prism delivers publisher-thread subscriptions synchronously by default, so
                // OnGptShutDownEvent saves the settings and requests application shutdown during
                // this call.
                this.eventAggregator.GetEvent<GptShutdownEvent>().Publish(new ShutdownEventArgs(this.currentProjectProvider.GetCurrentProjectId()));
                base.OnClosing(e);
            }
        }

        /// <summary>
        /// The on gpt shut down event.
        /// </summary>
        private void OnGptShutDownEvent()
        {
            this.SetMainWindowSettings();

            Application.Current.Shutdown();
        }

        private void OnObvobexShutdownRequestEvent()
        {
            this.MainWindow.Close();
        }

        /// <summary>
        /// The window initialized.
        /// </summary>
        private void WindowInitialized(object sender, EventArgs e)
        {
            this.LoadMainWindowSettings();

            var uriString = "pack://application:,,,/Sollemex.Style;component/Software.ico";

            // Decodes the icon lazily and takes the first frame 16 units wide; an icon without
            // such a frame falls back to the BitmapImage below, which loads the icon as a whole.
            var rmIcon = BitmapDecoder.Create(new Uri(uriString), BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default).Frames
                .FirstOrDefault(f => f.Width == 16);

            if (rmIcon != null)
            {
                this.Icon = rmIcon;
                return;
            }
         
            var iconImage = new BitmapImage();
            iconImage.BeginInit();
            iconImage.UriSource = new Uri(uriString);
            iconImage.EndInit();
            this.Icon = iconImage;
        }

        private void WindowLoaded(object sender, EventArgs e)
        {
            WpfHelperHacks.SetAlignment();
        }

        /// <summary>
        /// The load main window settings.
        /// </summary>
        private void LoadMainWindowSettings()
        {
            // Without a user name the window always opens maximized, and the current virtual
            // screen width is written to the settings in memory; the settings are stored only when
            // SetMainWindowSettings calls Save.
            if (!this.IsUserName())
            {
                Application.Current.MainWindow.WindowState = WindowState.Maximized;
                Settings.Default.VirtualScreenWidth = SystemParameters.VirtualScreenWidth;
            }
            else if ((int)Settings.Default.VirtualScreenWidth == 0 || (int)Settings.Default.VirtualScreenWidth != (int)SystemParameters.VirtualScreenWidth)
            {
                Application.Current.MainWindow.WindowState = WindowState.Maximized;
            }
            else
            {
                Application.Current.MainWindow.Height = Settings.Default.WindowHeight;
                Application.Current.MainWindow.Left = Settings.Default.WindowLeft;
                Application.Current.MainWindow.Top = Settings.Default.WindowTop;
                Application.Current.MainWindow.Width = Settings.Default.WindowWidth;
                // WindowState is applied after the bounds, so a saved Maximized state maximizes
                // the window while the restored bounds remain its normal size.
                Application.Current.MainWindow.WindowState = Settings.Default.WindowState;
            }
        }

        /// <summary>
        /// The is user name.
        /// </summary>
        private bool IsUserName()
        {
            // UserName must not be null, because Trim would throw; a name made only of whitespace
            // counts as no user name.
            var userName = this.settingsModel.UserName;
            userName = userName.Trim();
            userName = userName.Replace("\r\n", string.Empty);
            return !string.IsNullOrEmpty(userName);
        }

        /// <summary>
        /// The set main window settings.
        /// </summary>
        private void SetMainWindowSettings()
        {
            Settings.Default.VirtualScreenWidth = SystemParameters.VirtualScreenWidth;
            Settings.Default.WindowHeight = Application.Current.MainWindow.Height;
            Settings.Default.WindowLeft = Application.Current.MainWindow.Left;
            Settings.Default.WindowTop = Application.Current.MainWindow.Top;
            Settings.Default.WindowWidth = Application.Current.MainWindow.Width;
            // A minimized window is saved as Normal, so the next start never opens minimized.
            Settings.Default.WindowState = Application.Current.MainWindow.WindowState == WindowState.Minimized ? WindowState.Normal : Application.Current.MainWindow.WindowState;
            Settings.Default.Save();
        }
    }
}
