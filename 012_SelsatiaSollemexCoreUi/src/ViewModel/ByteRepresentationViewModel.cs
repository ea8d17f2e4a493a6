/*
 * Edits a byte that the model stores as a string, and keeps its own text copy for the text box.
 * Model text is read in the invariant culture and shown in the current UI culture. Edited text is
 * converted back to invariant text before it reaches the model. Every edit runs Validate, which
 * records empty, malformed and out-of-range input in the base error container. Only error-free
 * edits that differ in number from the model are written through the setter delegate.
 * UpdateViewModel reloads the text from the model without writing back.
 */
namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    using Prism.Mvvm;
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Input;
    using Selsatia.Sollemex.Universal.Mvvm;
    using Selsatia.Sollemex.Resources;

    public class ByteRepresentationViewModel : TypedRepresentationViewModelBase
    {
        #region Fields

        private readonly Func<string> getModelValue;

        private readonly Action<string> setModelValue;

        /// <summary>
        /// Text as the user typed it, in UI-culture form; it may not parse while errors are shown.
        /// </summary>
        private string value;

        #endregion Fields

        #region Constructors/Destructor

        public ByteRepresentationViewModel(
            Func<string> getModelValue,
            Action<string> setModelvalue,
            ICommand saveCommand,
            ICommand resetCommand,
            INotifyPropertyChanged model,
            string observableModelProperty,
            Visibility resetButtonVisibility,
            bool isNullable = false,
            byte minValue = 0x0,
            byte maxValue = byte.MaxValue,
            string representation = "integerTextBox")
            : base(saveCommand, resetCommand, representation, model, observableModelProperty, resetButtonVisibility, isNullable)
        {
            this.getModelValue = getModelValue;
            this.setModelValue = setModelvalue;
            this.MinValue = minValue;
            this.MaxValue = maxValue;
            this.Unit = string.Empty;
            // With the default bounds the tooltip reads "0 ... 255".
            this.ValueToolTip = this.MinValue.ToString(CultureInfo.CurrentUICulture) + " ... " + this.MaxValue.ToString(CultureInfo.CurrentUICulture);
            this.value = this.ConvertPersistenceToUiValue();
            this.Validate();
        }
        #endregion Constructors/Destructor

        #region Properties

        public string Unit { get; private set; }

        public byte MinValue { get; private set; }

        public byte MaxValue { get; private set; }

        /// <summary>
        /// Fixed at false, because a byte cannot hold a negative value.
        /// </summary>
        public bool AllowNegatives { get => false; }

        public string Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;
                this.Validate();
                if (!this.ErrorsContainer.HasErrors && this.EvaluateValueChanged())
                {
                    // For example, UI text "42" is sent to the model as invariant text "42".
                    this.setModelValue(this.ConvertUiToPersistenceValue());
                }
                this.RaisePropertyChanged(nameof(this.Value));
            }
        }

        #endregion Properties

        #region Methods

        public override string ToString()
        {
            return this.value ?? string.Empty;
        }

        protected sealed override void Validate()
        {
            this.ErrorsContainer.ClearErrors(() => this.Value);

            // The nested checks run only when IsValidatable returns true for the current text. The
            // first check that fails sets a single error and stops.
            if (this.IsValidatable(
                () => string.IsNullOrEmpty(this.value),
                PropertySupport.ExtractPropertyName(() => this.Value)))
            {
                // byte.TryParse also fails for text outside 0 to 255, so "300" or "-1" gives a
                // wrong-format error, not too great or too low. The range checks only matter when
                // the bounds are narrower; with MinValue 10, "5" is too low.
                if (byte.TryParse(this.Value, NumberStyles.Integer, CultureInfo.CurrentUICulture, out byte parsedValue))
                {
                    if (parsedValue < this.MinValue)
                    {
                        this.ErrorsContainer.SetErrors(() => this.Value, new[] { Resources.ValidatedNumericValueIsTooLow });
                        return;
                    }

                    if (parsedValue > this.MaxValue)
                    {
                        this.ErrorsContainer.SetErrors(() => this.Value, new[] { Resources.ValidatedNumericValueIsTooGreat });
                        return;
                    }
                }
                else
                {
                    this.ErrorsContainer.SetErrors(() => this.Value, new[] { Resources.ValidatedNumericValueHasWrongFormat });
                }
            }
        }

        protected override void UpdateViewModel()
        {
            this.value = this.ConvertPersistenceToUiValue();
            this.Validate();
            this.RaisePropertyChanged(() => this.Value);
        }

        private string ConvertPersistenceToUiValue()
        {
            string modelValue = this.getModelValue();
            if (!string.IsNullOrWhiteSpace(modelValue))
            {
                if (byte.TryParse(modelValue, NumberStyles.Float, CultureInfo.InvariantCulture, out byte result))
                {
                    // The custom format keeps at least one digit, so a stored 0 shows as "0".
                    // Model text that is blank or does not parse shows as an empty box.
                    return result.ToString("#########0", CultureInfo.CurrentUICulture);
                }
            }

            return string.Empty;
        }

        private string ConvertUiToPersistenceValue()
        {
            string viewModelValue = this.value;
            // Blank or unparseable UI text becomes an empty string for the model.
            if (!string.IsNullOrWhiteSpace(viewModelValue) && byte.TryParse(viewModelValue, NumberStyles.Float, CultureInfo.CurrentUICulture, out byte result))
            {
                return result.ToString(CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns true if view model value differs from model value, otherwise returns false.
        /// </summary>
        private bool EvaluateValueChanged()
        {
            string viewModelValue = this.value;
            string modelValue = this.getModelValue();

            // When both sides parse, they are compared as numbers, so "007" against "7" counts as
            // unchanged.
            if (!string.IsNullOrWhiteSpace(viewModelValue) && !string.IsNullOrWhiteSpace(modelValue))
            {
                if (byte.TryParse(modelValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var parsedModelValue) && byte.TryParse(viewModelValue, NumberStyles.Float, CultureInfo.CurrentUICulture, out var parsedViewModelValue))
                {
                    return !(parsedViewModelValue == parsedModelValue);
                }
            }
            else if (viewModelValue == null && modelValue == null)
            {
                return false;
            }

            // Reached when only one side is blank, when either side fails to parse, or when both
            // are empty strings rather than null. Each of these counts as a change.
            return true;
        }

        #endregion Methods
    }

}
