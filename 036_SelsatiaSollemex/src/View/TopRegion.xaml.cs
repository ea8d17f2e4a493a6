/*
 * Top menu region whose view-model constructor watches the submenu-open flag and, each time the
 * flag changes to true, moves keyboard focus onto the project overview menu item.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Threading;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.ViewModel;
using Prism.Mvvm;

namespace Selsatia.Sollemex.View
{
    /// <summary>
    /// Interaction logic for TopRegionView.xaml
    /// </summary>
    public partial class TopRegion : UserControl
    {
        public TopRegion()
        {
            this.InitializeComponent();
        }

        public TopRegion(TopRegionMenuViewModel viewModel)
        {
            DataContext = viewModel;
            // Only this constructor listens for view model changes; the parameterless one sets no
            // DataContext and never moves focus.
            viewModel.PropertyChanged += ViewModelPropertyChanged;
            InitializeComponent();
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TopRegionMenuViewModel.IsSubmenuOpen))
            {
                TopRegionMenuViewModel viewModel = sender as TopRegionMenuViewModel;
                // Closing the submenu, or a sender of another type, leaves focus where it is.
                if (viewModel != null && viewModel.IsSubmenuOpen)
                {
                    // Focus is requested through the dispatch helper at Background priority rather
                    // than being set directly.
                    Dispatch.Action(() => this.menuItemProjectOverview.Focus(), DispatcherPriority.Background, true);
                }
            }
        }
    }
}
