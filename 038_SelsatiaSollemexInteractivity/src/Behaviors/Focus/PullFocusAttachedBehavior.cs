/*
 * Attached-property form of focus pulling. Setting Register to true on a focusable element makes
 * it the single static target and replaces any earlier one, and FocusCommand moves keyboard focus
 * to that target. A focus request is latched in an auto-reset event, so a request made before the
 * target has loaded is honored once on its Loaded event and then consumed.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Interactivity.Behaviors.Focus
{
    public static class PullFocusAttachedBehavior
    {
        public static readonly DependencyProperty RegisterProperty =
            DependencyProperty.RegisterAttached("Register", typeof(bool), typeof(PullFocusAttachedBehavior),
                                                new PropertyMetadata(false, RegisterAttached));

        private static ICommand focusCommand = new RelayCommand(o => OnFocusCommand(), o => true, false);
        private static FrameworkElement attachedElement;
        /// <summary>
        /// Each command run signals it and the first successful WaitOne(0) resets it, so one
        /// request yields at most one Focus call.
        /// </summary>
        private static AutoResetEvent focusEvent = new AutoResetEvent(false);

        public static ICommand FocusCommand
        {
            get { return focusCommand; }
        }

        public static bool GetRegister(DependencyObject dependencyObject)
        {
            return (bool) dependencyObject.GetValue(RegisterProperty);
        }

        public static void SetRegister(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(RegisterProperty, value);
        }

        private static void RegisterAttached(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var element = (FrameworkElement)dependencyObject;
            // Non-focusable elements are ignored entirely, even when Register is set back to
            // false, so they never replace or clear the target.
            if (element.Focusable)
            {
                if ((bool)e.NewValue)
                {
                    // Removing the Loaded handler from the previous target keeps a late Loaded
                    // event there from pulling focus.
                    UnregisterAttachedElement();

                    attachedElement = element;
                    if (attachedElement.IsLoaded)
                    {
                        PullFocus();
                    }
                    else
                    {
                        attachedElement.Loaded += AttachedElementLoaded;
                    }
                }
                else
                {
                    UnregisterAttachedElement();
                }
            }
        }

        private static void AttachedElementLoaded(object sender, RoutedEventArgs e)
        {
            attachedElement.Loaded -= AttachedElementLoaded;
            PullFocus();
        }

        private static void UnregisterAttachedElement()
        {
            if (attachedElement != null)
            {
                attachedElement.Loaded -= AttachedElementLoaded;
                attachedElement = null;
            }
        }

        private static void OnFocusCommand()
        {
            focusEvent.Set();
            PullFocus();
        }

        private static void PullFocus()
        {
            // WaitOne(0) is checked last, so the pending request stays latched while no loaded
            // target exists.
            if (attachedElement != null && attachedElement.IsLoaded && focusEvent.WaitOne(0))
            {
                attachedElement.Focus();
            }
        }
    }
}
