/*
 * Extends the pull-focus behavior so a text box selects all its text whenever it gains keyboard
 * focus, whether through the focus command, tabbing or a click. Handlers are hooked only when the
 * associated element is a TextBox. A first click on an unfocused box is intercepted so the box
 * takes focus without placing the caret.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace Selsatia.Sollemex.Interactivity.Behaviors.Focus
{
    public class TextBoxSelectionBehavior : PullFocusBehavior
    {

        private TextBox associatedTextBox;
        private TextBoxSelection selection;

        protected override void OnAttached()
        {
            base.OnAttached();

            RegisterEvents();
        }

        protected override void OnDetaching()
        {
            UnregisterEvents();
            base.OnDetaching();
        }

        protected override void OnGotFocus()
        {
            base.OnGotFocus();
            selection.Apply(true);
        }

        private void RegisterEvents()
        {
            if (associatedTextBox == null)
            {
                associatedTextBox = AssociatedObject as TextBox;
                if (associatedTextBox != null)
                {
                    selection = new TextBoxSelection(associatedTextBox);

                    AssociatedObject.GotKeyboardFocus += TextBoxOnGotKeyboardFocus;
                    AssociatedObject.PreviewMouseLeftButtonDown += SelectivelyHandleMouseButton;
                }
            }
        }

        private void SelectivelyHandleMouseButton(object sender, MouseButtonEventArgs e)
        {
            TextBox textbox = (sender as TextBox);
            if (textbox != null)
            {
                if (!textbox.IsKeyboardFocusWithin)
                {
                    // Only clicks that land on the internal element whose type name is TextBoxView
                    // are taken. Marking them handled stops the box's own mouse handling, which
                    // would place the caret and undo the select-all done on focus.
                    if ((e.OriginalSource).GetType().Name == "TextBoxView")
                    {
                        e.Handled = true;
                        textbox.Focus();
                    }
                }
            }
        }


        private void TextBoxOnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs args)
        {
            // Covers focus from any source, not only the command's pull.
            selection.Apply(true);
        }

        private void UnregisterEvents()
        {
            if (associatedTextBox != null)
            {
                AssociatedObject.GotKeyboardFocus -= TextBoxOnGotKeyboardFocus;
                AssociatedObject.PreviewMouseLeftButtonDown -= SelectivelyHandleMouseButton;
                associatedTextBox = null;
                selection = null;
            }
        }
    }
}
