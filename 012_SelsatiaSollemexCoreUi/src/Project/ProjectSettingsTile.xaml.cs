/*
 * Code-behind for a settings tile. It uses its view model as the data context and copies the view
 * model's sort index into an attached dependency property, which defaults to 12 when never set.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    public partial class ProjectSettingsTile : UserControl
    {
        public static readonly DependencyProperty SortIndexTileProperty = DependencyProperty.RegisterAttached(
            "SortIndexTile", typeof(int), typeof(ProjectSettingsTile), new PropertyMetadata(12));
        public ProjectSettingsTile(IProjectSettingsTileViewModel viewModel)
        {
            DataContext = viewModel;
            // The sort index is assigned before InitializeComponent, so it is already in place
            // when the XAML content is built.
            SortIndexTile = viewModel.SortIndex;
            InitializeComponent();
        }

        public int SortIndexTile
        {
            get => (int)GetValue(SortIndexTileProperty);
            set => SetValue(SortIndexTileProperty, value);
        }
    }
}
