/*
 * Intercepts left mouse presses on a ToggleButton before the button handles them, so a checked or
 * indeterminate button is never toggled by a click. In those states the button's command, if it
 * has one, is run directly with its CommandParameter. An unchecked button keeps its normal click
 * behaviour.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Sollemex.LogicModule.Editor.Contracts.Internal
{
    public class CheckOnlyBehavior : Behavior<ToggleButton>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // A weak subscription keeps the button from holding a strong reference to this
            // behavior.
            WeakEventManager<ToggleButton, MouseButtonEventArgs>.AddHandler(AssociatedObject, "PreviewMouseLeftButtonDown", AssociatedObjectOnPreviewMouseLeftButtonDown);
        }

        private void AssociatedObjectOnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // When IsChecked is null the else branch runs the command and handles the press. When
            // it is true the press is handled and the command runs. When it is false nothing
            // happens, so the click checks the button as usual.
            if (this.AssociatedObject.IsChecked.HasValue)
            {
                if (this.AssociatedObject.IsChecked.Value)
                {
                    // Marking the preview event handled keeps the press from reaching the button,
                    // so it stays checked.
                    e.Handled = true;
                    if (this.AssociatedObject.Command != null)
                    {
                        this.AssociatedObject.Command.Execute(this.AssociatedObject.CommandParameter);
                    }
                }
            }
            else
            {
                if (this.AssociatedObject.Command != null)
                {
                    this.AssociatedObject.Command.Execute(this.AssociatedObject.CommandParameter);
                }
                e.Handled = true;
            }
        }
    }
}
