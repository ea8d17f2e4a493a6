/*
 * Wrap panel that keeps its minimum width at the widest child plus AdditionalWidth, so the panel
 * is not laid out narrower than one tile.
 */
namespace Selsatia.Sollemex.Interactivity
{
    using System.Windows;
    using System.Windows.Controls;

    public class TileWrapPanel : WrapPanel
    {
        public static readonly DependencyProperty AdditionalWidthProperty =
            DependencyProperty.Register(
                "AdditionalWidth",
                typeof(double),
                typeof(TileWrapPanel),
                new PropertyMetadata(0d));

        public double AdditionalWidth
        {
            get
            {
                return (double)GetValue(AdditionalWidthProperty);
            }

            set
            {
                SetValue(AdditionalWidthProperty, value);
            }
        }

        /// <summary>
        /// Child DesiredSize values here come from the previous measure pass, because
        /// base.MeasureOverride measures the children afterwards; before the first pass they are
        /// zero. For example, children 80 and 120 wide with AdditionalWidth 10 give MinWidth 130.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            double maxWidth = 0d;
            if (Children.Count > 0)
            {
                foreach (UIElement child in Children)
                {
                    if (child.DesiredSize.Width > maxWidth)
                    {
                        maxWidth = child.DesiredSize.Width;
                    }
                }
            }

            MinWidth = maxWidth + AdditionalWidth;
            return base.MeasureOverride(availableSize);
        }
    }
}
