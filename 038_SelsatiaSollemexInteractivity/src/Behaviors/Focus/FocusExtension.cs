/*
 * Two attached properties drive keyboard focus from bindings. When IsFocused changes, the work is
 * queued at Background priority. A true value focuses the element and moves focus onward when the
 * element is an ItemsControl. It also selects all text of a TextBox when EnableSelection is true.
 * False and null values do nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Interactivity.Behaviors.Focus
{
    public static class FocusExtension
    {
        /// <summary>
        /// Nullable; null and false both leave TextBox text unselected.
        /// </summary>
        public static readonly DependencyProperty EnableSelectionProperty = DependencyProperty.RegisterAttached("EnableSelection",
            typeof (bool?), typeof (FocusExtension), new FrameworkPropertyMetadata());

        public static readonly DependencyProperty IsFocusedProperty = DependencyProperty.RegisterAttached("IsFocused",
            typeof (bool?), typeof (FocusExtension),
            new FrameworkPropertyMetadata(IsFocusedChanged));

        public static bool? GetEnableSelection(DependencyObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (bool?)element.GetValue(EnableSelectionProperty);
        }

        public static bool? GetIsFocused(DependencyObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (bool?)element.GetValue(IsFocusedProperty);
        }

        public static void SetEnableSelection(DependencyObject element, bool? value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(EnableSelectionProperty, value);
        }

        public static void SetIsFocused(DependencyObject element, bool? value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(IsFocusedProperty, value);
        }

        private static void IsFocusedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The change arguments are captured here and handled later at Background priority.
            Dispatch.Action(() =>
            {
                IsFocusChangedDispatched(d, e);
            }, DispatcherPriority.Background);
        }

        private static void IsFocusChangedDispatched(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = (FrameworkElement)d;
            if (frameworkElement == null)
            {
                Keyboard.ClearFocus();
                return;
            }
            // Only a true value acts. Setting true again over true raises no change, so the value
            // must pass through false or null before it can refocus.
            if (((bool?)e.NewValue) == true)
            {
                //focus the control
                frameworkElement.Focus();
                //ensure the control is visually focused, Focus will fail visually if the FrameworkElement is not focused yet, but calling the static Keyboard.Focus will
                Keyboard.Focus(frameworkElement);
                if (frameworkElement is ItemsControl)
                {
                    // For an ItemsControl, focus moves on from the control itself to the next
                    // element in tab order, such as its first item.
                    frameworkElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                var select = GetEnableSelection(frameworkElement);
                // Null counts as disabled.
                if (!select.HasValue || !select.Value)
                {
                    return;
                }
                // Selection applies only to a TextBox; other elements just keep focus.
                var textBox = frameworkElement as TextBox;
                textBox?.SelectAll();
            }
        }
    }
}
