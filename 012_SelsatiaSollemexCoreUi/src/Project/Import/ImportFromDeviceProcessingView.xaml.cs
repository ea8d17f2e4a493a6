/*
 * Code-behind whose only work is loading the view's XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.Project.Import
{
    /// <summary>
    /// Interaction logic for ImportFromDeviceProcessingView.xaml
    /// </summary>
    public partial class ImportFromDeviceProcessingView : UserControl
    {
        public ImportFromDeviceProcessingView()
        {
            InitializeComponent();
        }
    }
}
