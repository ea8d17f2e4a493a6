/*
 * Edits an unsigned 64-bit model value that is stored as an invariant-culture string and shown to
 * the user in the current UI culture. The caller supplies a getter and a setter for the persisted
 * string. The Value setter validates the text against MinValue and MaxValue. It writes the value
 * back through the setter only when the errors container reports no errors and the number differs
 * from the model. UpdateViewModel pulls the model value back in, and the two conversion helpers
 * translate between the cultures using a format without group separators.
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

    public class ULongRepresentationViewModel : TypedRepresentationViewModelBase
    {
        private readonly Func<string> getModelValue;
        private readonly Action<string> setModelValue;
        private string value;
        
        #region Constructors
        
        public ULongRepresentationViewModel(
            Func<string> getModelValue,
            Action<string> setModelvalue,
            ICommand saveCommand,
            ICommand resetCommand,
            System.ComponentModel.INotifyPropertyChanged model,
            string observableModelProperty,
            Visibility resetButtonVisibility,
            bool isNullable = false,
            ulong minValue = UInt64.MinValue,
            ulong maxValue = UInt64.MaxValue,
            string representation = "integerTextBox")
            : base(saveCommand, resetCommand, representation, model, observableModelProperty, resetButtonVisibility, isNullable)
        {
            this.getModelValue = getModelValue;
            this.setModelValue = setModelvalue;

            this.MinValue = minValue;
            this.MaxValue = maxValue;

            this.Unit = string.Empty;
            // With the default bounds the tooltip reads "0 ... 18446744073709551615".
            this.ValueToolTip = this.MinValue.ToString(CultureInfo.CurrentUICulture) + " ... " + this.MaxValue.ToString(CultureInfo.CurrentUICulture);

            // The field is filled before Validate runs, because validation reads Value.
            this.value = this.ConvertPersistenceToUiValue();

            this.Validate();
        }

        #endregion

        #region Public Properties

        public string Unit { get; private set; }
        
        public ulong MinValue { get; private set; }

        public ulong MaxValue { get; private set; }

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

                // Validation runs before the write-back, so invalid text stays in the box without
                // reaching the model; the change notification is raised in every case.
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
        /// Text that does not parse, including a number above UInt64.MaxValue, gets the
        /// wrong-format error rather than too-great. With MinValue 10, "5" gets the too-low error.
        /// When IsValidatable returns false, the errors stay cleared.
        /// </summary>
        protected sealed override void Validate()
        {
            this.ErrorsContainer.ClearErrors(() => this.Value);

            if (!this.IsValidatable(() => string.IsNullOrEmpty(this.Value), PropertySupport.ExtractPropertyName(() => this.Value)))
            {
                return;
            }

            if (UInt64.TryParse(this.Value, NumberStyles.Integer, CultureInfo.CurrentUICulture, out var numericValue))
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
            if (!string.IsNullOrWhiteSpace(persistenceValue) && UInt64.TryParse(persistenceValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var numericValue))
            {
                // The format has no group separators, so 1234567 is shown as "1234567" in every
                // culture.
                return numericValue.ToString("#########0", CultureInfo.CurrentUICulture);
            }

            // A blank model value, or one that does not parse, shows as an empty box.
            return string.Empty;
        }

        private string ConvertUiToPersistenceValue()
        {
            var uiValue = this.value;
            if (!string.IsNullOrWhiteSpace(uiValue) && UInt64.TryParse(uiValue, NumberStyles.Integer, CultureInfo.CurrentUICulture, out var numericValue))
            {
                return numericValue.ToString("#########0", CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }

        /// <summary>
        /// Reports whether the UI text differs from the model string. When both parse, the numbers
        /// are compared, so "0042" against "42" counts as unchanged. The local newUiValue holds the
        /// parsed model value, and newModelValue holds the parsed UI value. Both null gives false.
        /// Every other case gives true, including one side being blank or either side failing to
        /// parse.
        /// </summary>
        private bool EvaluateValueChanged()
        {
            var uiValue = this.value;
            var modelValue = this.getModelValue();

            if (!string.IsNullOrWhiteSpace(uiValue) && !string.IsNullOrWhiteSpace(modelValue))
            {
                if (UInt64.TryParse(modelValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var newUiValue) &&
                    UInt64.TryParse(uiValue, NumberStyles.Float, CultureInfo.CurrentUICulture, out var newModelValue))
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
