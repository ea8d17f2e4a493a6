/*
 * Edits an unsigned 16-bit model value that is persisted as an invariant-culture string and
 * displayed in the current UI culture. A getter and a setter passed in by the caller reach the
 * stored string. Assigning Value validates the text against MinValue and MaxValue. It then pushes
 * the value through the setter only when the errors container has no errors and the number differs
 * from what the model holds. UpdateViewModel reloads from the model, and the conversion helpers
 * switch cultures using a format with no group separators.
 */
namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    #region Using Directives

    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Input;
    using Selsatia.Sollemex.Resources;
    using Prism.Mvvm;

    #endregion

    public class UShortRepresentationViewModel : TypedRepresentationViewModelBase
    {
        private readonly Func<string> getModelValue;
        private readonly Action<string> setModelValue;
        private string value;
        
        #region Constructors
        
        public UShortRepresentationViewModel(
            Func<string> getModelValue,
            Action<string> setModelvalue,
            ICommand saveCommand,
            ICommand resetCommand,
            System.ComponentModel.INotifyPropertyChanged model,
            string observableModelProperty,
            Visibility resetButtonVisibility,
            bool isNullable = false,
            ushort minValue = UInt16.MinValue,
            ushort maxValue = UInt16.MaxValue,
            string representation = "integerTextBox")
            : base(saveCommand, resetCommand, representation, model, observableModelProperty, resetButtonVisibility, isNullable)
        {
            this.getModelValue = getModelValue;
            this.setModelValue = setModelvalue;

            this.MinValue = minValue;
            this.MaxValue = maxValue;

            this.Unit = string.Empty;
            // With the default bounds the tooltip reads "0 ... 65535".
            this.ValueToolTip = this.MinValue.ToString(CultureInfo.CurrentUICulture) + " ... " + this.MaxValue.ToString(CultureInfo.CurrentUICulture);

            // The field must be set before Validate, since validation reads Value.
            this.value = this.ConvertPersistenceToUiValue();

            this.Validate();
        }
                
        #endregion

        #region Public Properties

        public string Unit { get; private set; }
        
        public ushort MinValue { get; private set; }

        public ushort MaxValue { get; private set; }

        public bool AllowNegatives { get { return false; } }
        
        public string Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;

                // Validating first keeps bad text out of the model while still showing it; the
                // property change is raised whether or not anything was written.
                this.Validate();

                if (!ErrorsContainer.HasErrors && this.EvaluateValueChanged())
                {
                    this.setModelValue(this.ConvertUiToPersistenceValue());
                }

                RaisePropertyChanged(nameof(Value));
            }
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            return this.value ?? string.Empty;
        }

        #endregion

        #region Private Methods
        
        /// <summary>
        /// Anything TryParse rejects gets the wrong-format error. This includes "70000", which
        /// exceeds UInt16.MaxValue and so never reaches the too-great check. With MaxValue 100,
        /// "200" gets the too-great error. If IsValidatable returns false, no error is set after
        /// clearing.
        /// </summary>
        protected sealed override void Validate()
        {
            this.ErrorsContainer.ClearErrors(() => this.Value);

            if (!this.IsValidatable(() => string.IsNullOrEmpty(this.Value), PropertySupport.ExtractPropertyName(() => this.Value)))
            {
                return;
            }

            if (UInt16.TryParse(this.Value, NumberStyles.Integer, CultureInfo.CurrentUICulture, out var numericValue))
            {
                if (numericValue < this.MinValue)
                {
                    this.ErrorsContainer.SetErrors(() => this.Value, new[] { Resources.ValidatedNumericValueIsTooLow });
                }
                else if (numericValue > this.MaxValue)
                {
                    this.ErrorsContainer.SetErrors(() => this.Value, new[] { Resources.ValidatedNumericValueIsTooGreat });
                }
            }
            else
            {
                this.ErrorsContainer.SetErrors(() => this.Value, new[] { Resources.ValidatedNumericValueHasWrongFormat });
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
            var persistenceValue = this.getModelValue();
            if (!string.IsNullOrWhiteSpace(persistenceValue) && UInt16.TryParse(persistenceValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var numericValue))
            {
                // The format has no group separators, so 65535 is shown as "65535" regardless of
                // culture.
                return numericValue.ToString("#########0", CultureInfo.CurrentUICulture);
            }

            // An empty or unparsable model string is shown as an empty box.
            return string.Empty;
        }

        private string ConvertUiToPersistenceValue()
        {
            var uiValue = this.value;
            if (!string.IsNullOrWhiteSpace(uiValue) && UInt16.TryParse(uiValue, NumberStyles.Integer, CultureInfo.CurrentUICulture, out var numericValue))
            {
                return numericValue.ToString("#########0", CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }

        /// <summary>
        /// Decides whether the UI text differs from the model string. If both sides parse, the
        /// numbers are compared, so "007" and "7" count as equal. The local newUiValue is parsed
        /// from the model string, and newModelValue is parsed from the UI text. Only when both
        /// strings are null does it return false. Any other mix, such as one side blank or a parse
        /// failure, returns true.
        /// </summary>
        private bool EvaluateValueChanged()
        {
            var uiValue = this.value;
            var modelValue = this.getModelValue();

            if (!string.IsNullOrWhiteSpace(uiValue) && !string.IsNullOrWhiteSpace(modelValue))
            {
                if (UInt16.TryParse(modelValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var newUiValue) &&
                    UInt16.TryParse(uiValue, NumberStyles.Float, CultureInfo.CurrentUICulture, out var newModelValue))
                {
                    return !(newModelValue == newUiValue);
                }
            }
            else if (uiValue == null && modelValue == null)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
