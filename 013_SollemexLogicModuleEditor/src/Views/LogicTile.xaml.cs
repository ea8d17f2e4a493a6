/*
 * Tile control that takes its view model as DataContext and copies the view model's sort index
 * into a dependency property, which stays at its default of zero under the parameterless
 * constructor.
 */
namespace Sollemex.LogicModule.Editor.Views
{
    using Sollemex.LogicModule.Editor.ViewModels;
    using System.Windows;
    using System.Windows.Controls;

    public partial class LogicTile : UserControl
    {
        public LogicTile()
        {
            this.InitializeComponent();
        }

        public LogicTile(ILogicTileViewModel tileViewModel)
        {
            this.DataContext = tileViewModel;
            // Read once at construction, so later changes to the view model's SortIndex do not
            // update this property.
            this.SortIndexTile = ((ILogicTileViewModel)DataContext).SortIndex;
            this.InitializeComponent();
        }

        public static readonly DependencyProperty SortIndexTileProperty = DependencyProperty.RegisterAttached("SortIndexTile", typeof(int), typeof(LogicTile), new PropertyMetadata()
        { DefaultValue = 0 });

        public int SortIndexTile
        {
            get { return (int)GetValue(SortIndexTileProperty); }
            set { SetValue(SortIndexTileProperty, value); }
        }
    }
}
