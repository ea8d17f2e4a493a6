/*
 * Lets XAML assign a whole InputBindingCollection to a UIElement through an attached property.
 * Each change empties the element's own InputBindings and copies in the bindings of the new
 * collection. Reading returns the stored collection, or the element's live InputBindings when none
 * has been set.
 */
using System.Windows;
using System.Windows.Input;

namespace Selsatia.Sollemex.Interactivity.ApplicationCommand
{
    public class Attach
    {
        public static readonly DependencyProperty InputBindingsProperty =
            DependencyProperty.RegisterAttached("InputBindings", typeof(InputBindingCollection), typeof(Attach),
                new FrameworkPropertyMetadata(null, (sender, e) =>
                {
                    if (!(sender is UIElement element))
                        return;

                    // Clearing first means that setting null removes every binding.
                    element.InputBindings.Clear();
                    if (e.NewValue is InputBindingCollection newBindings)
                        element.InputBindings.AddRange(newBindings);
                }));

        public static InputBindingCollection GetInputBindings(UIElement element)
        {
            return (InputBindingCollection)element.GetValue(InputBindingsProperty) ?? element.InputBindings;
        }

        public static void SetInputBindings(UIElement element, InputBindingCollection inputBindings)
        {
            element.SetValue(InputBindingsProperty, inputBindings);
        }
    }
}
