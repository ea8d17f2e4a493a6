/*
 * Hosts the component side bar as a WPF user control whose bindings resolve against the injected
 * view-model incarnator.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using System.Windows.Controls;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Core.Ui.Components
{
    /// <summary>
    /// Interaction logic for ComponentSideBarView.xaml
    /// </summary>
    public partial class ComponentSideBarView : UserControl
    {
        public ComponentSideBarView(IViewModelIncarnator<IComponentSideBarViewModel, IComponentModelBase> viewModelIncarnator)
        {
            // The context is set before InitializeComponent so that the XAML bindings find it when
            // they are built.
            DataContext = viewModelIncarnator;
            InitializeComponent();
        }
    }
}
