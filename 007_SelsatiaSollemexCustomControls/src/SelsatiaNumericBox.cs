using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Selsatia.Sollemex.CustomControls
{
    public class SelsatiaNumericBox : SelsatiaTextBox
    {
        private static readonly char[] AllowedChars = {',', '.', '-', '+'};

        public static readonly DependencyProperty AllowSeparatorsProperty =
            DependencyProperty.Register("AllowSeparators", typeof (bool), typeof (SelsatiaNumericBox),
                                        new FrameworkPropertyMetadata(true,
                                                                      FrameworkPropertyMetadataOptions.
                                                                          BindsTwoWayByDefault));

        public SelsatiaNumericBox()
        {
            PreviewTextInput += SelsatiaNumericPreviewTextInput;
        }

        public bool AllowSeparators
        {
            get { return (bool)GetValue(AllowSeparatorsProperty); }
            set { SetValue(AllowSeparatorsProperty, value); }
        }

        /// <summary>
        /// Input is accepted only if the current text with the new input added at the end still
        /// parses as a number.
        /// </summary>
        private void SelsatiaNumericPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // With AllowSeparators false, only digits get past the character check.
            var allowedInputs = AllowSeparators ? AllowedChars.ToList() : new System.Collections.Generic.List<char>();
            if (e.Text.All(t => char.IsDigit(t) || allowedInputs.Contains(t)))
            {
                var text = Text + e.Text;
                int iResult;
                double dResult;

                // Parsing uses the current UI culture, and Float does not allow thousands
                // separators. A ',' therefore passes only where it is the decimal separator. A
                // lone "-" or "+" parses as neither type, so it is accepted on its own to let a
                // signed number be started.
                if (text == "-" || text == "+" ||
                    int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentUICulture, out iResult) || 
                    double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentUICulture, out dResult))
                {
                    return;
                }
            }
            // Marking the event handled stops the text from reaching the box.
            e.Handled = true;
        }
    }
}
