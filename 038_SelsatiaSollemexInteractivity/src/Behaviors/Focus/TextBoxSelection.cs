/*
 * Wraps a text box to switch between selecting all its text and clearing the selection.
 */
using System;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Interactivity.Behaviors.Focus
{
    public class TextBoxSelection
    {
        private readonly TextBox textBox;

        public TextBoxSelection(TextBox textBox)
        {
            if (textBox == null)
            {
                throw new ArgumentNullException("textBox");
            }

            this.textBox = textBox;
        }

        public void Apply(bool value)
        {
            if (value)
            {
                textBox.SelectAll();
            }
            else
            {
                // A zero length keeps SelectionStart, so the caret stays where the selection
                // began.
                textBox.SelectionLength = 0;
            }
        }
    }
}
