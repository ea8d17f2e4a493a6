/*
 * Turns a TextBox into masked input by letting a MaskedTextProvider own the text. Typed and pasted
 * input is intercepted and applied to the provider at the caret or selection, and the box text is
 * then rewritten from the provider. Changing Mask or IncludePrompt rebuilds the provider and
 * carries over the characters already entered. PromptChar changes, HidePromptOnLeave changes and
 * focus changes only redraw the text. The provider exists only once the behavior is attached, so
 * the property callbacks check for it or for the associated box first.
 */
namespace Selsatia.Sollemex.Interactivity.Behaviors
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    public class MaskedTextBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// Created in CreateProvider and null until the behavior is attached. ReplaceText and
        /// GetFormattedDisplayString use it without a null check, so they may only run after
        /// CreateProvider has succeeded.
        /// </summary>
        private MaskedTextProvider provider;

        /// <summary>Defines the Mask dependency property.</summary>
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register(
            "Mask",
            typeof(string),
            typeof(MaskedTextBehavior),
            new FrameworkPropertyMetadata(null, OnMaskChanged, CoerceMaskValue),
            IsMaskValid);

        /// <summary>Defines the PromptChar dependency property.</summary>
        public static readonly DependencyProperty PromptCharProperty = DependencyProperty.Register(
            "PromptChar",
            typeof(char),
            typeof(MaskedTextBehavior),
            new FrameworkPropertyMetadata('_', FrameworkPropertyMetadataOptions.None, OnPromptCharChanged),
            IsPromptCharValid);

        /// <summary>Defines the IncludePrompt dependency property.</summary>
        public static readonly DependencyProperty IncludePromptProperty = DependencyProperty.Register(
            "IncludePrompt",
            typeof(bool),
            typeof(MaskedTextBehavior),
            new FrameworkPropertyMetadata(false, OnIncludePromptChanged));

        /// <summary>Defines the HidePromptOnLeave dependency property.</summary>
        public static readonly DependencyProperty HidePromptOnLeaveProperty = DependencyProperty.Register(
            "HidePromptOnLeave",
            typeof(bool),
            typeof(MaskedTextBehavior),
            new FrameworkPropertyMetadata(false, OnHidePromptOnLeaveChanged));

        /// <summary>
        /// When true and the box is neither read-only nor focused, the redraw leaves prompt
        /// characters out (see GetFormattedDisplayString).
        /// </summary>
        public bool HidePromptOnLeave
        {
            get { return (bool)GetValue(HidePromptOnLeaveProperty); }
            set { this.SetValue(HidePromptOnLeaveProperty, value); }
        }

        public bool IncludePrompt
        {
            get { return (bool)GetValue(IncludePromptProperty); }
            set { this.SetValue(IncludePromptProperty, value); }
        }

        /// <summary>Gets or sets the mask.</summary>
        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { this.SetValue(MaskProperty, value); }
        }

        /// <summary>
        /// Checked by IsPromptCharValid. A change is pushed into the existing provider instead of
        /// rebuilding it.
        /// </summary>
        public char PromptChar
        {
            get { return (char)GetValue(PromptCharProperty); }
            set { this.SetValue(PromptCharProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.PreviewTextInput += this.AssociatedObjectPreviewTextInput;
            this.AssociatedObject.GotFocus += this.AssociatedObjectFocusChanged;
            this.AssociatedObject.LostFocus += this.AssociatedObjectFocusChanged;
            DataObject.AddPastingHandler(this.AssociatedObject, this.OnClipboardPaste);
            // The provider is built here because mask changes made before attaching were ignored
            // while AssociatedObject was null.
            this.CreateProvider();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.PreviewTextInput -= this.AssociatedObjectPreviewTextInput;
            this.AssociatedObject.GotFocus -= this.AssociatedObjectFocusChanged;
            this.AssociatedObject.LostFocus -= this.AssociatedObjectFocusChanged;
            DataObject.RemovePastingHandler(this.AssociatedObject, this.OnClipboardPaste);
        }

        private static object CoerceMaskValue(DependencyObject d, object value)
        {
            // An empty string is stored as null, so the stored mask is either a non-empty string
            // or null.
            return string.IsNullOrEmpty((string)value) ? null : value;
        }

        private static void OnMaskChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = d as MaskedTextBehavior;
            if (behavior != null)
            {
                behavior.CreateProvider();
            }
        }

        /// <summary>
        /// Validation sees the raw value before coercion. Null and empty strings pass, and coercion
        /// later turns empty into null. Any other mask passes only if every character is accepted
        /// by MaskedTextProvider.IsValidMaskChar.
        /// </summary>
        private static bool IsMaskValid(object value)
        {
            string mask = (string)value;
            if (string.IsNullOrEmpty(mask))
            {
                return true;
            }

            return mask.All(MaskedTextProvider.IsValidMaskChar);
        }

        private static void OnPromptCharChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = d as MaskedTextBehavior;
            if (behavior != null && behavior.provider != null)
            {
                // Updating the prompt in place keeps the entered characters where they are. Before
                // attaching there is no provider, and CreateProvider reads the current PromptChar
                // later.
                behavior.provider.PromptChar = (char)e.NewValue;
                behavior.SetText();
            }
        }

        private static bool IsPromptCharValid(object value)
        {
            // A prompt character is accepted only if MaskedTextProvider would accept it as a
            // password character.
            return MaskedTextProvider.IsValidPasswordChar((char)value);
        }

        private static void OnIncludePromptChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = d as MaskedTextBehavior;
            if (behavior != null)
            {
                behavior.CreateProvider();
            }
        }

        private static void OnHidePromptOnLeaveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = d as MaskedTextBehavior;
            if (behavior != null && behavior.provider != null)
            {
                behavior.SetText();
            }
        }

        /// <summary>Handles the PreviewTextInput event of the associatedTextbox control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TextCompositionEventArgs"/> instance containing the event data.</param>
        private void AssociatedObjectPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the input handled stops the TextBox from inserting the text itself, so only
            // what the provider accepts reaches the display.
            e.Handled = true;
            this.ReplaceText(e.Text);
        }

        private void OnClipboardPaste(object sender, DataObjectPastingEventArgs dopea)
        {
            // The pasted data is turned into a string in the format WPF is about to apply.
            // CancelCommand then stops the normal paste, so the provider's result is the only
            // change.
            var pastedText = dopea.SourceDataObject.GetData(dopea.FormatToApply).ToString();
            dopea.CancelCommand();
            this.ReplaceText(pastedText);
        }

        private void AssociatedObjectFocusChanged(object sender, RoutedEventArgs e)
        {
            // Runs on both GotFocus and LostFocus, so prompt visibility under HidePromptOnLeave
            // follows focus.
            this.SetText();
        }

        private void CreateProvider()
        {
            // Before attaching there is no box to read; OnAttached calls this method again.
            if (this.AssociatedObject == null)
            {
                return;
            }

            string existingPlainText = this.AssociatedObject.Text;

            // Changing the mask
            if (this.provider != null)
            {
                // On a rebuild, the old provider's text without prompts and literals replaces the
                // box text. Only the user's own characters are then re-entered into the new mask
                // from position 0.
                existingPlainText = this.provider.ToString(false, false);
            }

            // The arguments allow the prompt character as input, set '*' as the password character
            // and do not restrict input to ASCII.
            this.provider = new MaskedTextProvider(this.Mask, CultureInfo.CurrentCulture, true, this.PromptChar, '*', false);

            int position;
            MaskedTextResultHint resultHint;
            // The result hint is not checked here. The box is redrawn with whatever the provider
            // holds afterwards.
            this.provider.Replace(existingPlainText, 0, this.provider.Length, out position, out resultHint);

            this.SetText();
        }

        private void SetText()
        {
            // Assigning Text moves the caret, so its start is saved and restored and any selection
            // is cleared.
            int originalSelectionStart = this.AssociatedObject.SelectionStart;
            this.AssociatedObject.Text = this.GetFormattedDisplayString();
            this.AssociatedObject.SelectionStart = originalSelectionStart;
            this.AssociatedObject.SelectionLength = 0;
        }

        private string GetFormattedDisplayString()
        {
            // This value is passed as the provider's includePrompt argument, so true means prompt
            // characters are shown.
            bool hidePrompt;

            if (this.AssociatedObject.IsReadOnly)
            {
                // A read-only box never shows prompt characters.
                hidePrompt = false;
            }
            else if (DesignerProperties.GetIsInDesignMode(this.AssociatedObject))
            {
                // In the designer, prompt characters are always shown.
                hidePrompt = true;
            }
            else
            {
                // Example: with HidePromptOnLeave true, an unfocused box gives false and prompts
                // are left out, while a focused one gives true.
                hidePrompt = !this.HidePromptOnLeave || this.AssociatedObject.IsFocused;
            }

            // Literals are always included and the full provider length is rendered.
            return this.provider.ToString(false, hidePrompt, true, 0, this.provider.Length);
        }

        private void ReplaceText(string text)
        {
            int startPosition = this.AssociatedObject.SelectionStart;
            // index is one past the selection end. With SelectionStart 3 and SelectionLength 2,
            // index is 5 and lastIndex is 4, so positions 3 to 4 are replaced. With
            // SelectionLength 0, lastIndex is 2, which is below the start, so the text is inserted
            // at 3.
            var index = startPosition + this.AssociatedObject.SelectionLength;
            int maskPosition;
            MaskedTextResultHint resultHint;

            var lastIndex = index - 1;
            if (lastIndex >= startPosition)
            {
                this.provider.Replace(text, startPosition, lastIndex, out maskPosition, out resultHint);
            }
            else
            {
                this.provider.InsertAt(text, startPosition, out maskPosition, out resultHint);
            }

            // Any other hint, such as a character the mask rejects, leaves the displayed text and
            // the caret untouched.
            if (resultHint != MaskedTextResultHint.Success &&
                resultHint != MaskedTextResultHint.CharacterEscaped &&
                resultHint != MaskedTextResultHint.NoEffect &&
                resultHint != MaskedTextResultHint.SideEffect)
            {
                return;
            }

            this.SetText();
            // The caret is placed after the input, counted from the position the provider reports.
            // Typing one character into editable position 0 gives maskPosition 0 and a caret at 1.
            this.AssociatedObject.SelectionStart = maskPosition + text.Length;
            this.AssociatedObject.SelectionLength = 0;
        }
    }
}
