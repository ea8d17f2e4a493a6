/*
 * Adds a Visible switch to a grid row definition that collapses the row by coercing its height
 * values. Changing Visible re-runs coercion of Height and MinHeight, and while hidden both coerce
 * to zero. Coercion leaves the set value in place, so showing the row again restores its original
 * Height and MinHeight.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Interactivity
{
    public class RowDefinitionExtended : RowDefinition
    {
        private static readonly DependencyProperty VisibleProperty;

        static RowDefinitionExtended()
        {
            // Defaults to true, so rows show unless hidden explicitly.
            VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(RowDefinitionExtended),
                new PropertyMetadata(true, OnVisibleChanged));

            // The default Height for this type becomes one star, and both size properties get
            // coercion callbacks that consult Visible.
            HeightProperty.OverrideMetadata(typeof(RowDefinitionExtended),
                new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star), null,
                    CoerceWidth));
            MinHeightProperty.OverrideMetadata(typeof(RowDefinitionExtended),
                new FrameworkPropertyMetadata(default(double), null, CoerceMinWidth));
        }

        public bool Visible
        {
            get
            {
                return (bool)GetValue(VisibleProperty);
            }

            set
            {
                SetValue(VisibleProperty, value);
            }
        }

        public static void SetVisible(DependencyObject obj, bool visible)
        {
            obj.SetValue(VisibleProperty, visible);
        }

        public static bool GetVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(VisibleProperty);
        }

        private static void OnVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            obj.CoerceValue(HeightProperty);
            obj.CoerceValue(MinHeightProperty);
        }

        /// <summary>
        /// Coerces Height despite its name: a hidden row gets an absolute length of 0, a visible
        /// one keeps the requested value.
        /// </summary>
        private static object CoerceWidth(DependencyObject obj, object value)
        {
            if (!((RowDefinitionExtended)obj).Visible)
            {
                return new GridLength(0d);
            }

            return value;
        }

        private static object CoerceMinWidth(DependencyObject obj, object value)
        {
            if (!((RowDefinitionExtended)obj).Visible)
            {
                return 0d;
            }

            return value;
        }
    }
}
