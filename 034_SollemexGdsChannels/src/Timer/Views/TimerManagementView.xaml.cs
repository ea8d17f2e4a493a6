/*
 * Code-behind for a user control that receives its view model as DataContext and, once loaded,
 * moves keyboard focus to the create button if the main window is enabled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Sollemex.GdsChannels.Timer.ViewModels;
using Selsatia.Sollemex.Universal.Helper;

namespace Sollemex.GdsChannels.Timer.Views
{
    /// <summary>
    /// Interaction logic for TimerManagementView.xaml
    /// </summary>
    public partial class TimerManagementView : UserControl
    {
        public TimerManagementView()
        {
            Loaded += TimerManagementViewLoaded;
            InitializeComponent();
        }

        public TimerManagementView(TimerManagementViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }

        private void TimerManagementViewLoaded(object sender, RoutedEventArgs e)
        {
            if (Application.Current.MainWindow.IsEnabled)
            {
                // Queued at Background priority so the focus change runs after higher-priority
                // dispatcher work, such as layout, has finished.
                Dispatch.Action(() => buttonCreate.Focus(), DispatcherPriority.Background, true);
            }
        }
    }
}
