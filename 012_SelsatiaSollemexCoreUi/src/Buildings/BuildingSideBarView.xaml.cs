/*
 * Hosts the building sidebar. The parameterless constructor only loads the XAML; the other sets
 * the given view model as DataContext before loading it and then registers the control with the
 * control resetter.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.Interactivity;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    public partial class BuildingSideBarView : UserControl
    {
        public BuildingSideBarView()
        {
            this.InitializeComponent();
        }

        public BuildingSideBarView(IBuildingSideBarViewModel viewModel, IControlResetter controlresetter)
        {
            this.DataContext = viewModel;
            this.InitializeComponent();
            controlresetter.AddUnreachableControl(this);
        }
    }
}
