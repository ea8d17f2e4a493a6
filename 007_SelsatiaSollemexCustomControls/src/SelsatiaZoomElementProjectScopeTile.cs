/*
 * A templated tile that exposes a name, an image brush, mark visibility and a description as
 * dependency properties. Outside the designer, applying the template looks up the storyboard
 * resource "OnLoaded1" and attaches a Loaded handler. Each time Loaded fires, that handler plays a
 * fresh clone of the storyboard on the tile.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// Class represents the project tile which is shown in tile structure 
    /// and represents the device project tile if it isn't connected to a remote service.
    /// </summary>
    [TemplatePart(Name = "PART_TileName", Type = typeof(SelsatiaLabel))]
    [TemplatePart(Name = "PART_TileImage", Type = typeof(Image))]
    [TemplatePart(Name = "PART_TileMark", Type = typeof(Image))]
    public class SelsatiaZoomElementProjectScopeTile : SelsatiaZoomElementBase
    {

        public static readonly DependencyProperty TileNameProperty =
            DependencyProperty.Register("TileName", typeof(string), typeof(SelsatiaZoomElementProjectScopeTile));

        public static readonly DependencyProperty TileImageBrushProperty =
            DependencyProperty.Register("TileImageBrush", typeof(Brush), typeof(SelsatiaZoomElementProjectScopeTile));

        /// <summary>
        /// Registered without metadata, so the mark's visibility defaults to Visible, the enum's
        /// zero value, until something sets it.
        /// </summary>
        public static readonly DependencyProperty TileMarkVisibleProperty =
            DependencyProperty.Register("TileMarkVisible", typeof(Visibility), typeof(SelsatiaZoomElementProjectScopeTile));

        public static readonly DependencyProperty TileDescriptionProperty =
            DependencyProperty.Register("TileDescription", typeof(string), typeof(SelsatiaZoomElementProjectScopeTile));

        private Storyboard storyboardOnLoaded;

        public string TileName
        {
            get
            {
                return (string) GetValue(TileNameProperty);
            }

            set
            {
                SetValue(TileNameProperty, value);
            }
        }

        public Brush TileImageBrush
        {
            get
            {
                return (Brush) GetValue(TileImageBrushProperty);
            }

            set
            {
                SetValue(TileImageBrushProperty, value);
            }
        }

        public Visibility TileMarkVisible
        {
            get
            {
                return (Visibility) GetValue(TileMarkVisibleProperty);
            }

            set
            {
                SetValue(TileMarkVisibleProperty, value);
            }
        }

        public string TileDescription
        {
            get
            {
                return (string) GetValue(TileDescriptionProperty);
            }

            set
            {
                SetValue(TileDescriptionProperty, value);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // In design mode there is no storyboard lookup and no Loaded handler, so nothing is
            // animated in the designer.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // TryFindResource searches from this element outward through the resource scopes and
            // returns null, not an exception, when the key is not found.
            storyboardOnLoaded = TryFindResource("OnLoaded1") as Storyboard;
            Loaded += SelsatiaZoomElementProjectScopeTileLoaded;
        }

        private void SelsatiaZoomElementProjectScopeTileLoaded(object sender, RoutedEventArgs e)
        {
            // Every Loaded replaces the field with a clone of the previous copy. Begin therefore
            // always runs on a fresh, modifiable copy rather than on the instance held in
            // resources.
            storyboardOnLoaded = storyboardOnLoaded.Clone();
            storyboardOnLoaded.Begin(this);
        }
    }
}
