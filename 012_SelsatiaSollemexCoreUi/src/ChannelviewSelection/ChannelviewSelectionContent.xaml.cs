/*
 * Binds the selection content view to the injected view model, setting DataContext before
 * InitializeComponent so the XAML bindings resolve against it from the start.
 */
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.ChannelviewSelection
{
    /// <summary>
    /// Interaction logic for ChannelviewSelectionContent.xaml
    /// </summary>
    public partial class ChannelviewSelectionContent : UserControl, IChannelviewSelectionContent
    {
        public ChannelviewSelectionContent(IChannelviewSelectionContentViewModel viewModel)
        {
            this.DataContext = viewModel;

            InitializeComponent();
        }

        /// <summary>
        /// Exposes the WPF DataContext through the interface as a plain object.
        /// </summary>
        object IChannelviewSelectionContent.DataContext
        {
            get { return this.DataContext; }
        }
    }
}
