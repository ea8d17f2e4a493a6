/*
 * Code-behind for the user tile. It takes its view model as DataContext and copies the view
 * model's sort index into SortIndexTile, a dependency property registered as attached, so the
 * value is stored on the control itself.
 */
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Selsatia.Sollemex.Core.Ui.User
{
    /// <summary>
    /// Interaktionslogik für UserTile.xaml
    /// </summary>
    public partial class UserTile : UserControl
    {
        public static readonly DependencyProperty SortIndexTileProperty = DependencyProperty.RegisterAttached("SortIndexTile", typeof(int), typeof(UserTile));

        public int SortIndexTile
        {
            get
            {
                return (int)GetValue(SortIndexTileProperty);
            }
            set
            {
                SetValue(SortIndexTileProperty, value);
            }
        }

        public UserTile(IUserTileViewModel viewModel)
        {
            DataContext = viewModel;
            // Both assignments happen before InitializeComponent, so the XAML is loaded with
            // DataContext and sort index already set.
            SortIndexTile = viewModel.SortIndex;

            InitializeComponent();
        }
    }
}
