/*
 * Code-behind that sets the injected functions-list view model as the data context before the
 * control's XAML is loaded.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Ui.Interfaces;

namespace Selsatia.Sollemex.Core.Ui.User
{
    /// <summary>
    /// Interaction logic for UserFunctionsListView.xaml
    /// </summary>
    public partial class UserFunctionsListView : UserControl
    {
        public UserFunctionsListView(IUserFunctionsListViewModel viewmodel)
        {
            DataContext = viewmodel;
            InitializeComponent();
        }
    }
}
