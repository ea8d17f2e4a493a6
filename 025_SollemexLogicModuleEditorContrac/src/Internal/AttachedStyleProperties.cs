/*
 * Registers a string attached property that XAML can set on any UIElement to hold a header text
 * for a filter tag list, with static Get and Set accessors that read and write it through the
 * registered property.
 */
using System.Windows;

namespace Sollemex.LogicModule.Editor.Contracts.Internal
{
    public class AttachedStyleProperties
    {
        public static void SetFilterTagListHeader(UIElement element, string value)
        {
            element.SetValue(FilterTagListHeaderProperty, value);
        }

        public static string GetFilterTagListHeader(UIElement element)
        {
            return (string) element.GetValue(FilterTagListHeaderProperty);
        }

        /// <summary>
        /// The default is null, so GetFilterTagListHeader returns null for any element on which no
        /// value was set.
        /// </summary>
        public static readonly DependencyProperty FilterTagListHeaderProperty = DependencyProperty.RegisterAttached(
            "FilterTagListHeader", typeof (string), typeof (AttachedStyleProperties), new PropertyMetadata(null));
    }
}
