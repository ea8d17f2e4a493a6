/*
 * Window code-behind that takes the main window's icon and, once the content has rendered, focuses
 * the user name box with all of its text selected.
 */
namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    using System;
    using System.Windows;

    public partial class UserNameDialog
    {
        public UserNameDialog()
        {
            ContentRendered += new EventHandler(UserNameDialogContentRendered);
            this.InitializeComponent();
            this.Icon = Application.Current.MainWindow.Icon;
        }

        private void UserNameDialogContentRendered(object sender, EventArgs e)
        {
            UserNameTextBox.Focus();
            UserNameTextBox.SelectAll();
        }
    }
}
