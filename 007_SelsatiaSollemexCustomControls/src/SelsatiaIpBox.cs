/*
 * Restricts a text box to IPv4 or subnet-mask input and reports whether the text is valid. Each
 * key press creates a fresh IpValidator and IpBoxWorkflowController. The text-input handler then
 * uses that pair to reject characters and a dot typed after a dot. After each text change, the
 * controller rewrites the text and returns a caret position, and the validator sets IsIpValid.
 * IsTextNullOrEmpty is kept in step with the text.
 */
namespace Selsatia.Sollemex.CustomControls
{
    using System.ComponentModel;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public class SelsatiaIpBox : SelsatiaTextBox
    {
        /// <summary>
        /// Binds two-way by default, so a bound source receives the result each time the text is
        /// validated.
        /// </summary>
        public static readonly DependencyProperty IsIpValidProperty =
            DependencyProperty.Register(
                "IsIpValid",
                typeof(bool),
                typeof(SelsatiaIpBox),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Read only when a key goes down and passed to the new validator.
        /// </summary>
        public static readonly DependencyProperty IsSubnetMaskProperty =
            DependencyProperty.Register(
                "IsSubnetMask",
                typeof(bool),
                typeof(SelsatiaIpBox),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Both fields are replaced on every key press. The text-input handler depends on key-down
        /// having run first in the same input sequence.
        /// </summary>
        private IpBoxWorkflowController ipboxWorkflowController;
        private IpValidator validator;

        public SelsatiaIpBox()
        {
            TextChanged += SelsatiaIpBoxTextChanged;
            PreviewKeyDown += SelsatiaIpBoxPreviewKeyDown;
            PreviewTextInput += SelsatiaIpBoxPreviewTextInput;

            // Sets IsTextNullOrEmpty for the initial empty text.
            SetTextState();
        }

        public bool IsIpValid
        {
            get { return (bool)GetValue(IsIpValidProperty); }
            set { SetValue(IsIpValidProperty, value); }
        }

        public bool IsSubnetMask
        {
            get { return (bool)GetValue(IsSubnetMaskProperty); }
            set { SetValue(IsSubnetMaskProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            // An empty box counts as valid before any text is entered.
            if (string.IsNullOrEmpty(Text))
            {
                this.IsIpValid = true;
            }

            base.OnApplyTemplate();
        }

        private void SelsatiaIpBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            this.validator = new IpValidator() { IsSubnetMask = IsSubnetMask };
            this.ipboxWorkflowController = new IpBoxWorkflowController(e.Key);

            // The controller built for this key decides whether the keystroke is swallowed, based
            // on the text and caret position.
            if (this.ipboxWorkflowController.IsDotFollowedBySpace(Text, SelectionStart))
            {
                e.Handled = true;
            }
        }

        private void SelsatiaIpBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (this.validator.ContainsInvalidCharacter(e.Text) ||
                this.ipboxWorkflowController.IsDotFollowedByDot(Text, SelectionStart, e.Text))
            {
                e.Handled = true;
            }
        }

        private void SelsatiaIpBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Text can change without a key press, for example through a binding. In that case
            // default objects are created, and the validator is built without IsSubnetMask.
            this.validator = this.validator ?? new IpValidator();

            this.ipboxWorkflowController = this.ipboxWorkflowController ?? new IpBoxWorkflowController(Key.None);

            // Any character other than a digit or a dot clears the whole text rather than removing
            // just that character.
            if (!Regex.Match(Text, @"^[0-9.]*$").Success)
            {
                Text = string.Empty;
            }

            var parsed = this.ipboxWorkflowController.ControlWorkflowAndChangeText(Text, SelectionStart, SelectionLength);
            // Setting Text replaces whatever the user typed with the controller's version. The
            // caret is then placed explicitly, because assigning Text moves it.
            Text = parsed.Text;
            this.IsIpValid = this.validator.ValidateIpString(parsed.Text);
            SetCursorPorition(parsed.CursorPositionIndex);

            SetTextState();
        }

        private void SetCursorPorition(int cursorPositionIndex)
        {
            Select(cursorPositionIndex, 0);
        }

        private void SetTextState()
        {
            if (string.IsNullOrEmpty(Text))
            {
                IsTextNullOrEmpty = true;
                return;
            }

            IsTextNullOrEmpty = false;
        }
    }
}
