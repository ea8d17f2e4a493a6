/*
 * Extends the standard button with three dependency properties that can be set in XAML, bound or
 * styled: a group position defaulting to Alone, an icon brush defaulting to null and a highlight
 * flag defaulting to false. The class only stores these values and reads none of them itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selsatia.Sollemex.CustomControls
{
    public class SelsatiaButton : Button
    {
        /// <summary>
        /// The interpolated string has no placeholders, so the registered name is simply
        /// GroupPosition.
        /// </summary>
        public static readonly DependencyProperty GroupPositionProperty = DependencyProperty.Register($"GroupPosition", typeof(ButtonGroupPosition), typeof(SelsatiaButton), new PropertyMetadata(ButtonGroupPosition.Alone));
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(Brush), typeof(SelsatiaButton), new PropertyMetadata(null));
        public static readonly DependencyProperty HighlightProperty = DependencyProperty.Register("Highlight", typeof(bool), typeof(SelsatiaButton), new PropertyMetadata(false));

        public ButtonGroupPosition GroupPosition
        {
            get { return (ButtonGroupPosition)GetValue(GroupPositionProperty); }
            set { SetValue(GroupPositionProperty, value); }
        }

        public Brush Icon
        {
            get { return (Brush)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public bool Highlight
        {
            get { return (bool)GetValue(HighlightProperty); }
            set { SetValue(HighlightProperty, value); }
        }
    }
}
