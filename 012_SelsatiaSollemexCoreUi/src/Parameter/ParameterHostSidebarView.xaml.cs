/*
 * Sidebar view that is built with an injected view-model incarnator and uses that object itself,
 * not a view model taken from it, as its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Core.Ui.Parameter
{
    /// <summary>
    /// Sidebar for alle Parameter.
    /// </summary>
    public partial class ParameterHostSidebarView : UserControl
    {
        public ParameterHostSidebarView(IViewModelIncarnator<IParameterHostSidebarViewModel, IParameterHostModel> viewModelIncarnator)
        {
            // Set before InitializeComponent, so the XAML bindings resolve against the incarnator.
            DataContext = viewModelIncarnator;
            InitializeComponent();
        }
    }
}
