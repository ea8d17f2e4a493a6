/*
 * Code-behind for a user control whose only logic is loading its XAML in the constructor.
 */
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.DataPoints.View
{
    /// <summary>
    /// Interaktionslogik für SmallDeviceDataPointList.xaml
    /// </summary>
    public partial class SmallDeviceDataPointList : UserControl
    {
        public SmallDeviceDataPointList()
        {
            this.InitializeComponent();
        }
    }
}
