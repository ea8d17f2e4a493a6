using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    ///     Implements the logic of an own PasswordBox.
    /// </summary>
    [TemplatePart(Name = "PART_Password", Type = typeof(TextBox))]
    public class SelsatiaDevicePasswordBox : Control
    {
        /// <summary>
        ///     Identifier for the <see cref="Password" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register(
                "Password",
                typeof(string),
                typeof(SelsatiaDevicePasswordBox),
                new PropertyMetadata(string.Empty));

        /// <summary>
        ///     Identifier for the <see cref="CapsLock" /> dependency property
        /// </summary>
        public static readonly DependencyProperty CapsLockProperty =
            DependencyProperty.Register(
                "CapsLock",
                typeof(bool),
                typeof(SelsatiaDevicePasswordBox));

        /// <summary>
        ///     Logging instance.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SelsatiaDevicePasswordBox));

        /// <summary>
        ///     The password textbox whose content will be concealed.
        /// </summary>
        private TextBox partPassword;

        /// <summary>
        ///     Initializes static members of the <see cref="SelsatiaDevicePasswordBox" /> class.
        /// </summary>
        static SelsatiaDevicePasswordBox()
        {
            // Without this override the control would have no template, PART_Password would never
            // be found and no input handling would be attached.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SelsatiaDevicePasswordBox),
                new FrameworkPropertyMetadata(typeof(SelsatiaDevicePasswordBox)));
        }

        /// <summary>
        ///     Gets or sets a character that will be used to replace input characters.
        /// </summary>
        public char HiddenSymbol { get; set; } = '*';

        /// <summary>
        ///     Gets or sets the current input value.
        /// </summary>
        public string Password
        {
            get => (string)GetValue(PasswordProperty);

            [SuppressMessage("ReSharper", "ValueParameterNotUsed",
                Justification =
                    "Default code scheme for Dependency Properties. 'value' is used in set notation by the Dependency Property System.")]
            set => SetValue(PasswordProperty, value);
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the capslock key is currently toggled.
        /// </summary>
        public bool CapsLock
        {
            get => (bool)GetValue(CapsLockProperty);
            set => SetValue(CapsLockProperty, value);
        }

        /// <summary>
        ///     Called after the template has been applied
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A template without a TextBox named PART_Password leaves the control inert: no key,
            // text or command handlers are attached.
            this.partPassword = this.GetTemplateChild("PART_Password") as TextBox;

            if (this.partPassword != null)
            {
                this.partPassword.PreviewTextInput += this.PartPasswordPreviewTextInput;
                this.partPassword.PreviewKeyDown += this.PartPasswordPreviewKeyDown;
                // Registered on the control itself, so copy, cut and paste are intercepted before
                // the inner TextBox can act on the masked text.
                CommandManager.AddPreviewExecutedHandler(this, PreviewExecutedHandler);
                // Sets the initial caps-lock hint, since otherwise it only updates on the first
                // key press.
                this.UpdateCapsLockProperty();
            }
        }

        /// <summary>
        ///     Sets the focus to the password textbox, or waits until the control is enabled.
        /// </summary>
        /// <param name="sender">The sender of the EventHandler</param>
        /// <param name="args">The paramter of the EventHandler</param>
        public void SetFocusToTextBox(object sender, EventArgs args)
        {
            if (this.partPassword != null)
            {
                // Removed first so repeated calls while disabled never stack more than one pending
                // handler.
                this.IsEnabledChanged -= this.OnIsEnabledChanged;

                if (this.IsEnabled)
                {
                    this.partPassword.Focus();
                    this.partPassword.SelectAll();
                }
                else
                {
                    // While disabled the focus is deferred; OnIsEnabledChanged retries once the
                    // control becomes enabled.
                    this.IsEnabledChanged += this.OnIsEnabledChanged;
                }
            }
        }

        /// <summary>
        ///     Update the depedency property <see cref="CapsLock" />.
        /// </summary>
        public void UpdateCapsLockProperty()
        {
            this.CapsLock = Keyboard.IsKeyToggled(Key.Capital);
        }

        /// <summary>
        ///     Previews the executed handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="executedRoutedEventArgs">The executed routed event arguments.</param>
        private static void PreviewExecutedHandler(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            // Blocked so the masked characters shown in the TextBox can never be copied or cut
            // out.
            if (executedRoutedEventArgs.Command == ApplicationCommands.Copy ||
            executedRoutedEventArgs.Command == ApplicationCommands.Cut)
            {
                executedRoutedEventArgs.Handled = true;
            }

            if (executedRoutedEventArgs.Command == ApplicationCommands.Paste)
            {
                try
                {
                    // Clipboard access can throw when another process holds it open; the catch
                    // clears both the password and the display so they cannot drift apart.
                    var clipboard = Clipboard.GetText();
                    (sender as SelsatiaDevicePasswordBox)?.AddToSecureString(clipboard);
                }
                catch (Exception ex)
                {
                    // Known issue https://stackoverflow.com/questions/68666/clipbrd-e-cant-open-error-when-setting-the-clipboard-from-net
                    Log.Debug("Known issue with the paste function in the PasswordBox.", ex);
                    (sender as SelsatiaDevicePasswordBox)?.ResetControl();
                }

                // Marked handled even after a failure, so the TextBox never pastes the clear
                // clipboard text itself.
                executedRoutedEventArgs.Handled = true;
            }
        }

        /// <summary>
        ///     Hides the symbols.
        /// </summary>
        /// <param name="textBox">The text box.</param>
        private void HideSymbols(TextBox textBox)
        {
            if (textBox != null)
            {
                // Replacing Text resets the caret, so it is saved and restored to keep typing at
                // the same position.
                var currentIndex = textBox.CaretIndex;
                // Every visible character becomes HiddenSymbol; for "ab" with '*' the box shows
                // "**".
                textBox.Text = new string(this.HiddenSymbol, textBox.Text.Length);
                textBox.CaretIndex = currentIndex;
            }
        }

        /// <summary>
        ///     Parts the password preview key down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The Key-Event argument.</param>
        private void PartPasswordPreviewKeyDown(object sender, KeyEventArgs e)
        {
            this.UpdateCapsLockProperty();

            if (this.partPassword != null)
            {
                // With Alt held WPF reports Key.System and the real key in SystemKey, so both
                // paths reach the same switch.
                var pressedKey = e.Key == Key.System ? e.SystemKey : e.Key;

                switch (pressedKey)
                {
                    // Space arrives as a key rather than through PreviewTextInput, so it is added
                    // here by hand.
                    case Key.Space:
                        this.AddToSecureString(" ");
                        e.Handled = true;
                        break;
                    case Key.Escape:
                        // Forwards Escape as an access key so a dialog's cancel button still fires
                        // while the box has focus.
                        AccessKeyManager.ProcessKey(null, "\x1b", false);
                        e.Handled = true;
                        break;
                    case Key.Enter:
                        AccessKeyManager.ProcessKey(null, "\x0d", false);
                        // Returns without setting Handled so Enter still reaches default buttons
                        // and other handlers.
                        return;
                    case Key.Back:
                    case Key.Delete:
                        // With a selection, Back and Delete both remove exactly the selected range
                        // from Password and the display.
                        if (this.partPassword.SelectionLength > 0)
                        {
                            this.RemoveFromSecureString(
                                this.partPassword.SelectionStart,
                                this.partPassword.SelectionLength);
                        }
                        else if (pressedKey == Key.Delete && this.partPassword.CaretIndex < this.partPassword.Text.Length)
                        {
                            this.RemoveFromSecureString(this.partPassword.CaretIndex, 1);
                        }
                        else if (pressedKey == Key.Back && this.partPassword.CaretIndex > 0)
                        {
                            // Back at caret 3 in "abcde" removes index 2; the caret goes to 2 when
                            // mid-text but stays at 3 at the end, where removal already moves it.
                            var currentIndex = this.partPassword.CaretIndex;

                            if (this.partPassword.CaretIndex > 0
                            && this.partPassword.CaretIndex < this.partPassword.Text.Length)
                            {
                                currentIndex--;
                            }

                            // Remove the selected character(s) from SecureString.
                            this.RemoveFromSecureString(this.partPassword.CaretIndex - 1, 1);

                            this.partPassword.CaretIndex = currentIndex;
                        }

                        // Always handled, so the TextBox never edits its masked text by itself and
                        // Password stays aligned with it.
                        e.Handled = true;
                        break;
                }
            }
        }

        /// <summary>
        ///     Adds the specified text to the secure string of the password.
        /// </summary>
        /// <param name="text">The text.</param>
        private void AddToSecureString(string text)
        {
            try
            {
                // Password is read only to be discarded; the null check below is what guards the
                // Insert calls.
                _ = Password;
                if (this.partPassword != null
                && Password != null)
                {
                    // A selection is replaced by the typed text, so it is removed before
                    // inserting.
                    if (this.partPassword.SelectionLength > 0)
                    {
                        this.RemoveFromSecureString(this.partPassword.SelectionStart, this.partPassword.SelectionLength);
                    }

                    foreach (var selectedChar in text)
                    {
                        var currentIndex = this.partPassword.CaretIndex;
                        Password = Password.Insert(currentIndex, selectedChar.ToString());

                        // Typing at the end shows the clear character for an instant before
                        // HideSymbols masks the whole text.
                        if (currentIndex == this.partPassword.Text.Length)
                        {
                            this.partPassword.Text = this.partPassword.Text.Insert(currentIndex++, selectedChar.ToString());
                            this.HideSymbols(this.partPassword);
                        }
                        else
                        {
                            // Typing in the middle inserts the mask symbol directly, so the clear
                            // character is never shown there.
                            this.partPassword.Text = this.partPassword.Text.Insert(currentIndex++, this.HiddenSymbol.ToString());
                        }

                        this.partPassword.CaretIndex = currentIndex;
                    }
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // Any index mismatch between Password and the display wipes both instead of
                // leaving them inconsistent.
                this.ResetControl();
            }
        }

        /// <summary>
        ///     Removes the length specified from the secure string of the password.
        /// </summary>
        /// <param name="startIndex">The start index.</param>
        /// <param name="trimLength">The length.</param>
        private void RemoveFromSecureString(int startIndex, int trimLength)
        {
            try
            {
                if (this.partPassword != null)
                {
                    var currentIndex = this.partPassword.CaretIndex;

                    // Removes one character per step at the same index; an empty Password stops
                    // the removal without an exception.
                    for (var index = 0; index < trimLength; index++)
                    {
                        if (Password.Length > 0)
                        {
                            Password = Password.Remove(startIndex, 1);
                        }
                    }

                    // The display is trimmed by the full length; if it is shorter than Password
                    // expects, the exception resets the control.
                    this.partPassword.Text = this.partPassword.Text.Remove(startIndex, trimLength);
                    this.partPassword.CaretIndex = currentIndex;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // Resetting to empty is the only recovery; partial edits are not kept.
                this.ResetControl();
            }
        }

        /// <summary>
        ///     Resets the control.
        /// </summary>
        /// <remarks>Needed if an exception is thrown.</remarks>
        private void ResetControl()
        {
            this.Password = string.Empty;
            this.partPassword?.Clear();
        }

        /// <summary>
        ///     Parts the password preview text input.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The Key-Event argument.</param>
        private void PartPasswordPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            this.AddToSecureString(e.Text);
            // Handled so the TextBox never receives the real characters; only AddToSecureString
            // changes the display.
            e.Handled = true;
        }

        /// <summary>
        ///     Called when [is enabled changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The Changed-Event argument.</param>
        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is true)
            {
                // Deferred to ApplicationIdle so focus is set after layout has settled following
                // enabling.
                Dispatch.Action(
                    () => this.SetFocusToTextBox(this, new EventArgs()),
                    System.Windows.Threading.DispatcherPriority.ApplicationIdle,
                    true);
            }
        }
    }
}
