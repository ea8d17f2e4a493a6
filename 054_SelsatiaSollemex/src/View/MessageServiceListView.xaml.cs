/*
 * Builds the message service list view around an injected view model, which becomes the data
 * context for its markup's bindings.
 */
using System.Diagnostics.CodeAnalysis;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.View;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;

namespace Selsatia.Sollemex.View
{
    /// <summary>
    /// Interaction logic for MessageServiceListView.xaml
    /// </summary>
    public partial class MessageServiceListView
    {
        public MessageServiceListView(IMessageServiceViewModel viewModel)
        {
            // Set before InitializeComponent so the bindings see the view model as soon as they
            // are created.
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
