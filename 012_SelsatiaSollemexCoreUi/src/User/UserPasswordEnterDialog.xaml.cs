/*
 * Code-behind for the password entry window: the save and cancel buttons forward to the
 * IUserPasswordEnterDialogViewModel set as DataContext, which closes with the entered password or
 * with null.
 */
using Selsatia.Sollemex.CustomControls;


namespace Selsatia.Sollemex.Core.Ui.User
{
    /// <summary>
    /// Logik für UserPasswordEnterDialog.xaml
    /// </summary>
    public partial class UserPasswordEnterDialog : SelsatiaWindow
    {
        public UserPasswordEnterDialog()
        {
            InitializeComponent();
        }

        private void ButtonSavePasswordClick(object sender, System.Windows.RoutedEventArgs e)
        {
            ((IUserPasswordEnterDialogViewModel)DataContext).SavePassword();
        }

        private void ButtonCancelClick(object sender, System.Windows.RoutedEventArgs e)
        {
            ((IUserPasswordEnterDialogViewModel)DataContext).CloseDialog();
        }
    }
}
