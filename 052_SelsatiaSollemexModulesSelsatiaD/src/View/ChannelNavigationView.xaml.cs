/*
 * Code-behind for the channel navigation content: it binds the view to an incarnator pairing the
 * channel navigation view model with the channel model, then loads the XAML.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.View
{
    ///<summary>
    /// Navigation page inner content view
    ///</summary>
    public partial class ChannelNavigationView : UserControl
    {
        public ChannelNavigationView(IViewModelIncarnator<IChannelNavigationViewModel, IChannelModel> incarnator)
        {
            // XAML bindings resolve against the incarnator object itself, which is assigned before
            // the markup loads.
            this.DataContext = incarnator;
            InitializeComponent();
        }
    }
}
