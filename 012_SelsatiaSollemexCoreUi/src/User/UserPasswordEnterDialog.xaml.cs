using Selsatia.Sollemex.CustomControls;


namespace Selsatia.Sollemex.Core.Ui.User
{
    /// <summary>
    /// Logik für UserPasswordEnterDialog.xaml
    /// </summary>
    public partial class UserPasswordEnterDialog : SelsatiaWindow
    {
        /// <summary>
        /// Behaviour lives in the view model that the dialog service binds to this window.
        /// </summary>
        public UserPasswordEnterDialog()
        {
            InitializeComponent();
        }
    }
}
