/*
 * Code-behind for a user control that only loads its XAML-defined content when it is constructed.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.Views
{
    public partial class SmallDeviceDataPointList : UserControl    {
        public SmallDeviceDataPointList()
        {
            InitializeComponent();
        }
    }
}
