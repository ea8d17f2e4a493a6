/*
 * Holds any object in the Data dependency property. Because the class is a Freezable, an instance
 * declared as a resource receives an inheritance context, so bindings set on Data can resolve
 * against the surrounding DataContext.
 */
using System.Windows;

namespace Selsatia.Sollemex.Interactivity.Help
{
    public class BindingProxy : Freezable
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        public object Data
        {
            get => GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }
    }
}
