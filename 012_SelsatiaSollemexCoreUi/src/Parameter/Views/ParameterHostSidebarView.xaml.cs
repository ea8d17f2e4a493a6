/*
 * WPF sidebar view whose DataContext is the view-model incarnator itself, not a view model taken
 * from it, so XAML bindings resolve against the incarnator. The context is set before
 * InitializeComponent loads the markup.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using System.Windows.Controls;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Views
{
    /// <summary>
    /// Interaction logic for ParameterHostSidebarView.xaml
    /// </summary>
    public partial class ParameterHostSidebarView : UserControl
    {
        public ParameterHostSidebarView(IViewModelIncarnator<IParameterHostSidebarViewModel, IGenericParameterHostModel> viewModelIncarnator)
        {
            DataContext = viewModelIncarnator;
            InitializeComponent();
        }
    }
}
