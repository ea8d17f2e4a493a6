/*
 * Code-behind for a password entry dialog that binds to an injected view model and hands the
 * authorize button click to it.
 */
using Selsatia.Sollemex.Core.Contracts.Dialogs;

namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    public partial class PasswordEnterDialogView
    {
        public PasswordEnterDialogView(IPasswordEnterDialogViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }

        /// <summary>
        /// The cast expects DataContext to still hold the constructor's view model; the returned
        /// task isn't awaited, so the handler returns immediately.
        /// </summary>
        private void ButtonAuthorizeClick(object sender, System.Windows.RoutedEventArgs e)
        {
            ((IPasswordEnterDialogViewModel)DataContext).TryAuthorizeAsync();
        }
    }
}
