/*
 * Dialog for entering a user name that reuses the main window's icon and focuses the name box with
 * its text selected once the content has rendered.
 */
namespace Selsatia.Sollemex.View
{
  using System;
  using System.Windows;

  /// <summary>
  ///   Interaction logic for UserNameDialog.xaml
  /// </summary>
  public partial class UserNameDialog
  {
    public UserNameDialog()
    {
      this.ContentRendered += this.UserNameDialogContentRendered;

      this.InitializeComponent();

      // Application.Current.MainWindow must already exist, or this line throws a
      // NullReferenceException.
      this.Icon = Application.Current.MainWindow.Icon;
    }

    private void UserNameDialogContentRendered(object sender, EventArgs e)
    {
      this.UserNameTextBox.Focus();
      this.UserNameTextBox.SelectAll();
    }
  }
}
