/*
 * Code-behind for the component navigation view, which binds the incarnator itself as its data
 * context.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.View
{
    /// <summary>
    /// Interaction logic for ComponentNavigationView.xaml
    /// </summary>
    public partial class ComponentNavigationView : UserControl
    {
        public ComponentNavigationView(Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel.ComponentNavigationViewModelIncarnator incarnator)
        {
            // The data context is set before InitializeComponent, so bindings in the XAML resolve
            // against the incarnator as soon as they are created.
            this.DataContext = incarnator;
            InitializeComponent();
        }
    }
}
