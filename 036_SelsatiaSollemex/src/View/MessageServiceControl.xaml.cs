/*
 * Code-behind that binds the message service view to its injected view model, setting DataContext
 * before the markup is loaded.
 */
namespace Selsatia.Sollemex.View
{
    using System.Windows.Controls;
    using Selsatia.Sollemex.Core.Contracts;

    /// <summary>
    /// Interaction logic for MessageServiceControl.xaml
    /// </summary>
    public partial class MessageServiceControl : UserControl
    {
        public MessageServiceControl(IMessageServiceViewModel viewModel)
        {
            this.DataContext = viewModel;
            this.InitializeComponent();
        }
    }
}
