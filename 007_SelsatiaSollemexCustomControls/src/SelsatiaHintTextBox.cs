/*
 * Keeps a bindable IsTextNullOrEmpty flag in step with the box's Text, alongside a HintText
 * property that binds two-way by default. The constructor hooks TextChanged and then sets the flag
 * once, and every later text change sets it again.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.CustomControls
{
    public class SelsatiaHintTextBox : TextBox
    {
        #region Constructor

        public SelsatiaHintTextBox()
        {
            TextChanged += SelsatiaHintTextBoxTextChanged;
            // TextChanged does not fire for the starting text, so without this call the flag would
            // keep its default false while the box starts out empty.
            SetTextState();
        }

        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty HintTextProperty =
                    DependencyProperty.Register("HintText", typeof(string), typeof(SelsatiaHintTextBox),
                                                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The default of false is replaced in the constructor, so a new, empty box reports true.
        /// </summary>
        public static readonly DependencyProperty IsTextNullOrEmptyProperty =
            DependencyProperty.Register("IsTextNullOrEmpty", typeof(bool), typeof(SelsatiaHintTextBox),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        #endregion

        #region Properties

        /// <suppmary>
        /// Indexates whether the text of the <see cref="T:System.Windows.Controls.TextBox"/> is null or empty.
        /// </suppmary>
        /// <returns>
        /// Boolean value whether the <see cref="P:System.Windows.Controls.TextBox.Text"/> property is <c>null</c> or <see cref="F:System.String.Empty"/>.
        /// </returns>
        public bool IsTextNullOrEmpty
        {
            get { return (bool)GetValue(IsTextNullOrEmptyProperty); }
            set { SetValue(IsTextNullOrEmptyProperty, value); }
        }

        public string HintText
        {
            get { return (string)GetValue(HintTextProperty); }
            set { SetValue(HintTextProperty, value); }
        }

        #endregion

        #region Methods

        private void SelsatiaHintTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            SetTextState();
        }

        /// <summary>
        /// Whitespace counts as text: " " sets the flag to false, while null or "" sets it to true.
        /// </summary>
        private void SetTextState()
        {
            if (string.IsNullOrEmpty(Text))
            {
                IsTextNullOrEmpty = true;
                return;
            }
            IsTextNullOrEmpty = false;
        }

        #endregion
    }
}
