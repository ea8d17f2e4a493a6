/*
 * Code-behind for a user control whose only logic is loading its XAML in the constructor.
 */
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.DataPoints.View
{
    /// <summary>
    /// Interaktionslogik für SmallInternalDataPointList.
    /// </summary>
    public partial class SmallInternalDataPointList : UserControl
    {
        public SmallInternalDataPointList()
        {
            this.InitializeComponent();
        }
    }
}
