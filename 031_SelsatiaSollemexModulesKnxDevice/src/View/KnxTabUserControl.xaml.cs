/*
 * Hosts the KNX tab's XAML and, given a tab view model, sets its header icon from resources before
 * binding to it.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.KnxDevices.ViewModels;

namespace Selsatia.Sollemex.Modules.KnxDevices.View
{
    /// <summary>
    /// Interaction logic for KnxTabUserControl.xaml
    /// </summary>
    public partial class KnxTabUserControl : UserControl
    {
        public KnxTabUserControl()
        {
            InitializeComponent();
        }

        public KnxTabUserControl(IProjectScopeTabViewModel tabViewModel) : this()
        {
            // FindResource throws if the key is missing; the as cast gives null if the resource is
            // not a DrawingBrush.
            tabViewModel.HeaderIcon = FindResource("SelsatiaIconTilesKNX_22") as System.Windows.Media.DrawingBrush;
            DataContext = tabViewModel;
        }
    }
}
