using System;
using System.Windows;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// <see cref="SelsatiaTextBox"/> allowing an easy validation for either numeric content or URLs.
    /// </summary>
    public class SelsatiaTextBoxValidatable : SelsatiaTextBox
    {
        /// <summary>
        /// Backing field for <see cref="ActualErrorContent"/>.
        /// </summary>
        public static readonly DependencyProperty ActualErrorContentProperty =
            DependencyProperty.Register(
                "ActualErrorContent",
                typeof(string),
                typeof(SelsatiaTextBoxValidatable));

        /// <summary>
        /// Backing field for <see cref="ErrorHintIsOpen"/>.
        /// </summary>
        public static readonly DependencyProperty ErrorHintIsOpenProperty =
            DependencyProperty.Register(
                "ErrorHintIsOpen",
                typeof(bool),
                typeof(SelsatiaTextBoxValidatable));

        /// <summary>
        /// Set only by Validate; anything written from outside is overwritten at the next
        /// validation.
        /// </summary>
        public static readonly DependencyProperty HasValidationErrorProperty =
            DependencyProperty.Register(
                "HasValidationError",
                typeof(bool),
                typeof(SelsatiaTextBoxValidatable));

        /// <summary>
        /// Backing field for <see cref="ValidationFunc"/>.
        /// </summary>
        public static readonly DependencyProperty ValidationFuncProperty =
            DependencyProperty.Register(
                "ValidationFunc",
                typeof(Func<string, string>),
                typeof(SelsatiaTextBoxValidatable));

        /// <summary>
        /// Initiates a new instance of the <see cref="SelsatiaTextBoxValidatable"/> class.
        /// </summary>
        public SelsatiaTextBoxValidatable()
        {
            // Mouse and keyboard both open or close the error hint, so it stays visible while
            // either one is on the box.
            MouseEnter += this.EnteringTextBox;
            MouseLeave += this.LeavingTextbox;
            GotKeyboardFocus += this.EnteringTextBox;
            LostKeyboardFocus += this.LeavingTextbox;
            TextChanged += this.OnTextChanged;
            IsVisibleChanged += this.OnVisibilityChanged;
            // KeyUp also validates, even for keys that leave the text unchanged.
            KeyUp += this.OnTextChanged;
            DataContextChanged += this.OnDataContextChanged;
        }

        /// <summary>Gets or sets the actual error text.</summary>
        public string ActualErrorContent
        {
            get => (string)GetValue(ActualErrorContentProperty);
            set => SetValue(ActualErrorContentProperty, value);
        }

        /// <summary>Indicates whether the currently entered text has a validation error.</summary>
        public bool HasValidationError
        {
            get => (bool)GetValue(HasValidationErrorProperty);
            set => SetValue(HasValidationErrorProperty, value);
        }

        /// <summary>
        /// Indicates whether the hint regarding errors while entering text should be shown.
        /// </summary>
        public bool ErrorHintIsOpen
        {
            get => (bool)GetValue(ErrorHintIsOpenProperty);
            set
            {
                // A hidden box never opens its hint, whatever value is requested.
                if (!this.IsVisible)
                {
                    this.SetValue(ErrorHintIsOpenProperty, false);
                }
                else
                {
                    this.SetValue(ErrorHintIsOpenProperty, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Func{T,TResult}"/> to use to validate the currently entered text.
        /// Returning an empty string as a result indicates that validation succeeded.
        /// </summary>
        public Func<string, string> ValidationFunc
        {
            get => (Func<string, string>)GetValue(ValidationFuncProperty);
            set => SetValue(ValidationFuncProperty, value);
        }

        /// <summary>
        /// Called when the template of <see cref="SelsatiaTextBoxValidatable"/> is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Validates once the template exists, so an initial invalid text is flagged before any
            // interaction.
            this.Validate();
        }

        /// <summary>
        /// Called when the textbox is either focused or the mouse hovers over it.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private void EnteringTextBox(object sender, EventArgs e)
        {
            this.Validate();

            if (this.HasValidationError)
            {
                this.ErrorHintIsOpen = true;
            }
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                // When the data context is removed the validator is dropped, so the box reports no
                // error with no context.
                this.SetCurrentValue(ValidationFuncProperty, null);
            }
        }

        /// <summary>
        /// Called when the textbox is no longer focused and the mouse does not hover over it.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private void LeavingTextbox(object sender, EventArgs e)
        {
            this.Validate();

            // Closes only when neither mouse nor focus remains, or when the input is valid.
            if ((!this.IsMouseOver && !this.IsKeyboardFocused) || !this.HasValidationError)
            {
                this.ErrorHintIsOpen = false;
            }
        }

        /// <summary>
        /// Called when the text is changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private void OnTextChanged(object sender, EventArgs e)
        {
            this.Validate();
            this.ErrorHintIsOpen = this.HasValidationError;
        }

        private void OnVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hiding closes the hint directly; validation runs again only when the box becomes
            // visible.
            if (e.NewValue.Equals(false))
            {
                this.ErrorHintIsOpen = false;
                return;
            }

            this.Validate();
        }

        /// <summary>Validates current input against <see cref="ValidationFunc"/>.</summary>
        private void Validate()
        {
            if (this.ValidationFunc != null)
            {
                this.ActualErrorContent = this.ValidationFunc(this.Text);
                // An empty result means valid; a validator returning null here depends on IsEmpty
                // handling null.
                this.HasValidationError = !this.ActualErrorContent.IsEmpty();
            }
            else
            {
                this.ActualErrorContent = string.Empty;
                this.HasValidationError = false;
            }
        }
    }
}
