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
        /// Registered under the name "IsSubnetMask" although the property is AllowSeparators;
        /// bindings and styles must use the registered name.
        /// </summary>
        public static readonly DependencyProperty AllowSeparatorsProperty =
            DependencyProperty.Register(
                "IsSubnetMask",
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
                // Appends at the end regardless of caret or selection, so the parse check reflects
                // the text as if typed at the end.
                var text = this.Text + e.Text;
                // Parsed with the UI culture, so "1,5" passes as a number under a comma-decimal
                // culture.
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentUICulture, out _)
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
