/*
 * Tile control for the alarm I/O configuration that holds a sort index in an attached dependency
 * property. When a view model is supplied, the index is read from the tile definition lookup.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;
  using System.Windows;
  using System.Windows.Controls;

  public partial class IoConfigTile : UserControl
  {
    /// <summary>
    /// Registered as attached with a default of 8, which stays in effect when the parameterless
    /// constructor is used and nothing else sets it.
    /// </summary>
    public static readonly DependencyProperty SortIndexTileProperty = DependencyProperty.RegisterAttached(
    "SortIndexTile",
    typeof(int),
    typeof(IoConfigTile),
    new PropertyMetadata(8));

    public IoConfigTile()
    {
      this.InitializeComponent();
    }

    public IoConfigTile(IoConfigTileViewModel viewModel) : this()
    {
      this.DataContext = viewModel;

      // The lookup uses fixed keys and replaces the default of 8 after the view model is assigned.
      SortIndexTile = TileviewDefinition.GetSortindex("IoConfiguration","AlarmSystemScope");
    }

    public int SortIndexTile
    {
      get
      {
        return (int)this.GetValue(SortIndexTileProperty);
      }

      set
      {
        this.SetValue(SortIndexTileProperty, value);
      }
    }
  }
}
