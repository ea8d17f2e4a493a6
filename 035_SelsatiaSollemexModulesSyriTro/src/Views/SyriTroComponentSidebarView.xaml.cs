/*
 * Hosts a component sidebar whose XAML binds against a view-model incarnator for component models.
 */
using Selsatia.Sollemex.Core.Contracts;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Modules.SyriTro.ViewModels;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Modules.SyriTro.Views
{
    /// <summary>
    /// A component sidebar view.
    /// </summary>
    public partial class SyriTroComponentSidebarView : UserControl
    {
        public SyriTroComponentSidebarView(IViewModelIncarnator<ISyriTroComponentSidebarViewModel, IComponentModelBase> viewModelIncarnator)
        {
            // The incarnator itself, not a view model it yields, becomes the context, and it is
            // set before InitializeComponent so bindings resolve as they are created.
            this.DataContext = viewModelIncarnator;
            this.InitializeComponent();
        }
    }
}
