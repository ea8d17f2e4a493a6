/*
 * Keeps two radio buttons in opposite states. On attach, RadioButton2 is set to the inverse of
 * RadioButton1. After that, checking either button unchecks the other, and unchecking RadioButton1
 * checks RadioButton2. The associated object itself is never used; both buttons come from
 * dependency properties, so XAML can bind them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Selsatia.Sollemex.Interactivity.Behaviors
{
    public class CheckboxToRadioButtonBehavior : Behavior<DependencyObject>
    {
        public static readonly DependencyProperty RadioButton1Property =
            DependencyProperty.Register("RadioButton1", typeof (RadioButton), typeof (CheckboxToRadioButtonBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty RadioButton2Property =
            DependencyProperty.Register("RadioButton2", typeof (RadioButton), typeof (CheckboxToRadioButtonBehavior), new PropertyMetadata(null));

        public RadioButton RadioButton1
        {
            get { return (RadioButton) GetValue(RadioButton1Property); }
            set { SetValue(RadioButton1Property, value); }
        }

        public RadioButton RadioButton2
        {
            get { return (RadioButton) GetValue(RadioButton2Property); }
            set { SetValue(RadioButton2Property, value); }
        }

        protected override void OnAttached()
        {
            // Both buttons must be set before attaching, and RadioButton1.IsChecked must hold a
            // value, because neither is checked for null here.
            if (RadioButton1.IsChecked.Value)
            {
                RadioButton2.IsChecked = false;
            }
            else
            {
                RadioButton2.IsChecked = true;
            }

            RadioButton1.Checked += RadioButton1OnChecked;
            RadioButton2.Checked += RadioButton2OnChecked;
            // Only RadioButton1's Unchecked event is handled, so unchecking RadioButton2 leaves
            // RadioButton1 as it is.
            RadioButton1.Unchecked += RadioButton1OnUnchecked;

            base.OnAttached();
        }

        private void RadioButton1OnUnchecked(object sender, RoutedEventArgs routedEventArgs)
        {
            // The handlers return quietly if a button property has been cleared after attachment.
            if (RadioButton2 == null)
            {
                return;
            }
            RadioButton2.IsChecked = true;
        }

        private void RadioButton2OnChecked(object sender, RoutedEventArgs routedEventArgs)
        {
            if (RadioButton1 == null)
            {
                return;
            }
            RadioButton1.IsChecked = false;
        }

        private void RadioButton1OnChecked(object sender, RoutedEventArgs routedEventArgs)
        {
            if (RadioButton2 == null)
            {
                return;
            }
            RadioButton2.IsChecked = false;
        }
    }
}
