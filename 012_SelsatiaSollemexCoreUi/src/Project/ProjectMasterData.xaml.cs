/*
 * Code-behind for the project master data view; the parameterized constructor binds it to the
 * project view-model incarnator before loading its XAML.
 */
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    /// <summary>
    /// Interaktionslogik für ProjectMasterData.xaml
    /// </summary>
    public partial class ProjectMasterData : UserControl
    {
        public ProjectMasterData()
        {
            InitializeComponent();
        }

        public ProjectMasterData(ProjectViewModelIncarnator viewModelIncarnator)
        {
            DataContext = viewModelIncarnator;
            InitializeComponent();
        }
    }
}
