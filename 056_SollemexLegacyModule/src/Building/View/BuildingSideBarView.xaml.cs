/*
 * Hosts the building sidebar as a WPF user control; the view-model constructor chains to the
 * parameterless one so the XAML is loaded before the view model becomes the DataContext.
 */
using System.Windows.Controls;

using Sollemex.LegacyModule.Contracts.Building;

namespace Sollemex.LegacyModule.Building.View
{
    /// <summary>
    /// Interaktionslogik für BuildingSidebarView.xaml
    /// </summary>
    public partial class BuildingSideBarView : UserControl, IBuildingSideBarView
    {
        #region Constructor

        public BuildingSideBarView()
        {
            this.InitializeComponent();
        }

        public BuildingSideBarView( IBuildingSideBarViewModel viewModel )
            : this()
        {
            this.DataContext = viewModel;
        }

        #endregion
    }
}
