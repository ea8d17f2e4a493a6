/*
 * User control for the Smart Home app tile. It uses the tile view model as its DataContext and
 * carries an attached SortIndexTile dependency property.
 */
namespace Selsatia.Sollemex.Core.Ui.SmartHomeApp
{
    using System.Windows;
    using System.Windows.Controls;

    using Core.Contracts.ProjectSettings.ViewModels;

    /// <summary>
    /// Interaktionslogik für SmartHomeAppTile.xaml
    /// </summary>
    public partial class SmartHomeAppTile : UserControl
    {
        /// <summary>
        /// The default of 14 applies only until a value is set; the constructor replaces it with
        /// the view model's SortIndex.
        /// </summary>
        public static readonly DependencyProperty SortIndexTileProperty = DependencyProperty.RegisterAttached(
            "SortIndexTile", typeof(int), typeof(SmartHomeAppTile), new PropertyMetadata(14));

        public SmartHomeAppTile(ISmartHomeAppTileViewModel viewModel)
        {
            // DataContext and sort index are assigned before InitializeComponent loads the XAML.
            this.DataContext = viewModel;
            this.SortIndexTile = viewModel.SortIndex;

            this.InitializeComponent();
        }

        public int SortIndexTile
        {
            get { return (int)this.GetValue(SortIndexTileProperty); }
            set { this.SetValue(SortIndexTileProperty, value); }
        }
    }
}
