/*
 * Focuses a TextBox and selects all its text, through a command or an attached property. State is
 * static and shared: OnAttached replaces the shared select action with one bound to its own
 * TextBox, so the most recently attached behavior receives every request. The static command runs
 * that action while the CanSelect gate allows it. Changing Focused on any element runs the action
 * directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Interactivity.Behaviors.Focus
{
    public class SimpleTextBoxSelectionBehavior : Behavior<TextBox>
    {
        public static readonly DependencyProperty CanSelect = DependencyProperty.RegisterAttached("CanSelect",
                typeof(object), typeof(SimpleTextBoxSelectionBehavior), new UIPropertyMetadata(OnCanSelectPropertyChanged));

        public static readonly DependencyProperty FocusedProperty =
            DependencyProperty.RegisterAttached("Focused", typeof(bool), typeof(SimpleTextBoxSelectionBehavior),
                new PropertyMetadata(false, (o, args) =>
                {
                    SelectAction();
                } ));

        /// <summary>
        /// Starts open, so the command can execute before CanSelect is ever set.
        /// </summary>
        private static Func<bool> canSelect = () => true;

        /// <summary>
        /// Does nothing until a behavior attaches.
        /// </summary>
        private static Action SelectAction = () => { };

        /// <summary>
        /// The delegates call through the fields each time, so later changes to SelectAction and
        /// canSelect take effect without rebuilding the command.
        /// </summary>
        private static ICommand selectCommand = new RelayCommand(ignore => SelectAction(),
                ignore => canSelect());

        public static ICommand SelectCommand
        {
            get { return selectCommand; }
        }

        public ICommand SelectAll
        {
            get { return selectCommand; }
            // Setting this replaces the static command that SelectCommand returns, for every
            // instance.
            set { selectCommand = value; }
        }

        public static Func<bool> GetCanSelect(DependencyObject depO)
        {
            return (Func<bool>)depO.GetValue(CanSelect);
        }

        public static bool GetFocused(UIElement element)
        {
            return (bool)element.GetValue(FocusedProperty);
        }

        public static void SetCanSelect(DependencyObject d, Func<bool> canSelectFunc)
        {
            d.SetValue(CanSelect, canSelectFunc);
        }

        public static void SetFocused(UIElement element, bool value)
        {
            element.SetValue(FocusedProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            
            SelectAction = () =>
            {
                AssociatedObject.Focus();
                AssociatedObject.SelectAll();
            };
        }

        private static void OnCanSelectPropertyChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs evetArgs)
        {
            var value = evetArgs.NewValue;
            // The property accepts a bool or a Func<bool>; either one becomes the shared gate.
            if (value is bool)
            {
                var boolValue = (bool)value;
                // The bool is copied into a local, so the gate keeps the value from this change.
                canSelect = () => boolValue;
            }
            else if (value is Func<bool>)
            {
                canSelect = (Func<bool>)value;
            }
        }
    }
}
