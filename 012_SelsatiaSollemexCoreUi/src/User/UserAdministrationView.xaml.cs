/*
 * Hosts the user administration view on its view model and registers itself with the control
 * resetter as an unreachable control before the XAML loads.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Interactivity;

namespace Selsatia.Sollemex.Core.Ui.User
{
    /// <summary>
    /// Interaction logic for UserAdministrationView.xaml
    /// </summary>
    public partial class UserAdministrationView : UserControl
    {
        public UserAdministrationView(IUserAdministrationViewModel viewModel, IControlResetter controlResetter)
        {
            DataContext = viewModel;
            controlResetter.AddUnreachableControl(this);
            InitializeComponent();
        }
    }
}
