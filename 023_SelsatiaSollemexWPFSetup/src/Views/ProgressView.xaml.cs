/*
 * User control for install progress whose bindings resolve against the ProgressViewModel given to
 * its constructor.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.WPFSetup.ViewModels;

namespace Selsatia.Sollemex.WPFSetup.Views
{
    public partial class ProgressView : UserControl
    {
        public ProgressView(ProgressViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
