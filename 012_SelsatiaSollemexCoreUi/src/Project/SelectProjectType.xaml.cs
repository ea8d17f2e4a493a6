/*
 * Code-behind for the project type selection window; it sets the injected view model as data
 * context before loading its XAML.
 */
using Selsatia.Sollemex.CustomControls;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    /// <summary>
    /// Interaction logic for SelectProjectType.xaml
    /// </summary>
    public partial class SelectProjectType : SelsatiaWindow
    {
        public SelectProjectType(ISelectProjectTypeViewModel viewModel)
        {
            this.DataContext = viewModel;
            this.InitializeComponent();
        }
    }
}
