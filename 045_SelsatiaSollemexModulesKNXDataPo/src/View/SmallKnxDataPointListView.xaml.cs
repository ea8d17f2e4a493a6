/*
 * Code-behind for the small KNX data point list view; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.View
{
    /// <summary>
    /// Interaction logic for SmallKnxDataPointListView.xaml
    /// </summary>
    public partial class SmallKnxDataPointListView : UserControl
    {
        public SmallKnxDataPointListView()
        {
            InitializeComponent();
        }
    }
}
