/*
 * Code-behind for the channel reference navigation content: it binds the view to an incarnator
 * pairing the navigation view model with the channel reference model.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.View
{
    ///<summary>
    /// Navigation page inner content view
    ///</summary>
    public partial class ChannelRefNavigationView : UserControl
    {
        public ChannelRefNavigationView(IViewModelIncarnator<IChannelRefNavigationViewModel, IChannelRefModel> incarnator)
        {
            // The DataContext is the incarnator rather than a view model, and it is set before
            // InitializeComponent so the bindings see it from the start.
            this.DataContext = incarnator;
            InitializeComponent();
        }
    }
}
