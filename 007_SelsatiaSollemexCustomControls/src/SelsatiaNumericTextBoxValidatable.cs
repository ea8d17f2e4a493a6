using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// A validatable, numerical textbox control.
    /// </summary>
    public class SelsatiaNumericTextBoxValidatable : SelsatiaTextBoxValidatable
    {
        /// <summary>
        /// The separator and sign characters to be allowed.
        /// </summary>
        private static readonly char[] AllowedChars =
        {
            ',', '.', '-', '+'
        };

        /// <summary>
        /// Registered under the name of the AllowSeparators property.
        /// </summary>
        public static readonly DependencyProperty AllowSeparatorsProperty =
            DependencyProperty.Register(
                nameof(AllowSeparators),
                typeof(bool),
                typeof(SelsatiaNumericTextBoxValidatable),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Constructor of <see cref="SelsatiaNumericTextBoxValidatable"/>
        /// </summary>
        public SelsatiaNumericTextBoxValidatable()
        {
            PreviewTextInput += this.SelsatiaNumericPreviewTextInput;
        }

        /// <summary>
        /// Defaults to true and binds two-way by default; false restricts input to digits.
        /// </summary>
        public bool AllowSeparators
        {
            get => (bool)GetValue(AllowSeparatorsProperty);
            set => SetValue(AllowSeparatorsProperty, value);
        }

        /// <summary>
        /// Checks the preview text input for providing only numbers.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void SelsatiaNumericPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Sign and separator characters are allowed only when AllowSeparators is true.
            var allowedInputs = this.AllowSeparators ? AllowedChars.ToList() : new List<char>();

            if (e.Text.All(t => char.IsDigit(t) || allowedInputs.Contains(t)))
            {
                // Replaces the selection at the caret, so the parse check reflects the text as it
                // will be after the input.
                var text = this.Text.Remove(this.SelectionStart, this.SelectionLength).Insert(this.SelectionStart, e.Text);
                var signs = NumberFormatInfo.GetInstance(CultureInfo.CurrentUICulture);
                // Parsed with the UI culture, so "1,5" passes as a number under a comma-decimal
                // culture. A lone sign is accepted so a signed number can be started.
                if (text == signs.NegativeSign || text == signs.PositiveSign
                || int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentUICulture, out _)
                || double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentUICulture, out _))
                {
                    return;
                }
            }

            // Blocks any input that contains a disallowed character or whose combined text would
            // not parse.
            e.Handled = true;
        }
    }
}
