/*
 * Code-behind for a commissioning button that takes its view model as DataContext. It also carries
 * an integer SortIndexTile value, stored in a dependency property.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.Commissioning.ViewModels;

namespace Selsatia.Sollemex.Modules.Commissioning.Views
{
    public partial class OpenedProjectCommissioningButton : UserControl
    {
        /// <summary>
        /// Registered as attached but read through the SortIndexTile property below; it defaults to
        /// 20 when never set.
        /// </summary>
        public static readonly DependencyProperty SortIndexTileProperty = DependencyProperty.RegisterAttached("SortIndexTile", typeof(int), typeof(OpenedProjectCommissioningButton), new PropertyMetadata(20));

        public OpenedProjectCommissioningButton()
        {
            InitializeComponent();
        }

        public OpenedProjectCommissioningButton(OpenedProjectCommissioningButtonViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }

        public int SortIndexTile
        {
            // The unboxing cast to int cannot fail, because the property is registered as int.
            get { return (int)GetValue(SortIndexTileProperty); }
            set { SetValue(SortIndexTileProperty, value); }
        }
    }
}
