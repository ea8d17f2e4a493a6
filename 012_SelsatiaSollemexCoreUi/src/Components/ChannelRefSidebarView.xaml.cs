/*
 * A WPF user control for a channel reference. Its DataContext is the view model incarnator passed
 * in, and it is set before InitializeComponent, so the XAML bindings resolve against the
 * incarnator from the start.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using System.Windows.Controls;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Core.Ui.Components
{
    /// <summary>
    ///     ChannelRefSidebarView. GUI for the ChannelRef Model.
    /// </summary>
    /// <seealso cref="IChannelRefSidebarViewModel" />
    public partial class ChannelRefSidebarView : UserControl
    {
        public ChannelRefSidebarView(IViewModelIncarnator<IChannelRefSidebarViewModel, IChannelRefModel> viewModelIncarnator)
        {
            DataContext = viewModelIncarnator;
            InitializeComponent();
        }
    }
}
