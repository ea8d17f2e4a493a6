/*
 * Code-behind for the message dialog window; its constructor only loads the layout defined in
 * XAML.
 */
namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for MessageDialogWindow.xaml
    /// </summary>
    public partial class MessageDialogWindow : CustomControls.SelsatiaWindow
    {
        public MessageDialogWindow()
        {
            this.InitializeComponent();
        }
    }
}
