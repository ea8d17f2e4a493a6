/*
 * Code-behind for the project password dialog. The view model becomes the DataContext before
 * InitializeComponent so bindings resolve against it, and the button click forwards to
 * TryPassword.
 */
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using System.Windows;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.View
{
    public partial class EnterKnxProjPasswordView
    {
        public EnterKnxProjPasswordView(IEnterKnxProjPasswordViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }

        private void TryPasswordClick(object sender, RoutedEventArgs e)
        {
            ((IEnterKnxProjPasswordViewModel)DataContext).TryPassword();
        }
    }
}
