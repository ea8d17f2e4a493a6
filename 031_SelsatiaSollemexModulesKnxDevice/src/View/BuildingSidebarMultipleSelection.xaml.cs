/*
 * Code-behind for the multiple-selection sidebar; ViewController creates it, and
 * InitializeComponent loads its XAML content.
 */
using System.Windows.Controls;

namespace Selsatia.Sollemex.Modules.KnxDevices.View
{
    /// <summary>
    /// Interaction logic for BuildingSidebarMultipleSelection.xaml
    /// </summary>
    public partial class BuildingSidebarMultipleSelection : UserControl
    {
        public BuildingSidebarMultipleSelection()
        {
            InitializeComponent();
        }
    }
}
