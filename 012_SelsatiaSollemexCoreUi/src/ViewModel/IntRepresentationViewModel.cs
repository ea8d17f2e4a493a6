/*
 * Edits an integer that the model holds as an invariant-culture string, shown in the current UI
 * culture. Typed text goes through the Value setter, which checks that it is a whole number within
 * MinValue and MaxValue. Only error-free text that differs from the model is formatted back to
 * invariant form and passed to the setter delegate. UpdateViewModel reloads from the model through
 * the getter delegate, revalidates and notifies the view without writing back.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public class IntRepresentationViewModel : TypedRepresentationViewModelBase
    {
        private readonly Func<string> getModelValue;
        private readonly Action<string> setModelValue;
        private string value;

        /// <summary>
        /// MinValue and MaxValue are fixed here and shown as the tooltip range. The initial text is
        /// assigned to the field and validated without going through the Value setter, so
        /// construction never writes to the model.
        /// </summary>
        public IntRepresentationViewModel(Func<string> getModelValue, Action<string> setModelvalue, ICommand saveCommand, ICommand resetCommand, INotifyPropertyChanged model, string observableModelProperty, Visibility resetButtonVisibility, bool isNullable = false, int minValue = int.MinValue, int maxValue = int.MaxValue, string representation = "integerTextBox")
            : base(saveCommand, resetCommand, representation, model, observableModelProperty, resetButtonVisibility, isNullable)
        {
            this.getModelValue = getModelValue;
            this.setModelValue = setModelvalue;

            this.MinValue = minValue;
            this.MaxValue = maxValue;
            this.Unit = string.Empty;

            // Tooltips for the textbox
            this.ValueToolTip = this.MinValue.ToString(CultureInfo.CurrentUICulture) + " ... " + this.MaxValue.ToString(CultureInfo.CurrentUICulture);

            this.value = this.ConvertPersistenceToUiValue();

            // Do NOT use this.RaisePropertyChanged("Value") to set the value directly in the constructor 
            // because the event is not listened to... so use this.value = this.ConvertPersistenceToUiValue() instead;

            this.Validate();
        }

        public string Unit { get; private set; }

        public int MinValue { get; private set; }

        public int MaxValue { get; private set; }

        /// <summary>
        /// Always true; Validate limits negative input only through MinValue.
        /// </summary>
        public bool AllowNegatives
        {
            get { return true; }
        }

        public string Value
        {
            get { return this.value; }

            set
            {
                this.value = value;

                this.Validate();

                // Reading values from the inner control results in up to 6 calls. The side effects of changing the value for every call results always in a new value (loop) and never reaches a stable stage => bug :-(
                if (!this.ErrorsContainer.HasErrors && this.EvaluateValueChanged())
                {
                    // Update not directly at the value... only if value is passed to the setModelValue
                    this.setModelValue(this.ConvertUiToPersistenceValue());
                }

                this.RaisePropertyChanged("Value");
            }
        }

        public override string ToString()
        {
            return this.value ?? string.Empty;
        }

        protected sealed override void Validate()
        {
            this.ErrorsContainer.ClearErrors(() => this.Value);
            // NumberStyles.Integer allows only a sign and surrounding whitespace, so "3.5" or
            // "1,000" get the wrong-format error. A number beyond int range also fails to parse
            // and gets that same error rather than too great. Bounds are inclusive.
            if (this.IsValidatable(() => string.IsNullOrEmpty(this.Value), PropertySupport.ExtractPropertyName(() => this.Value)))
            {
                int modelValue;
                if (int.TryParse(this.Value, NumberStyles.Integer, CultureInfo.CurrentUICulture, out modelValue))
                {
                    if (modelValue < this.MinValue)
                    {
                        this.ErrorsContainer.SetErrors(() => this.Value, new[] { Resources.Resources.ValidatedNumericValueIsTooLow });
                    }
                    else if (modelValue > this.MaxValue)
                    {
                        this.ErrorsContainer.SetErrors(() => this.Value, new[] { Resources.Resources.ValidatedNumericValueIsTooGreat });
                    }
                }
                else
                {
                    this.ErrorsContainer.SetErrors(() => this.Value, new[] { Resources.Resources.ValidatedNumericValueHasWrongFormat });
                }
            }
        }

        protected override void UpdateViewModel()
        {
            // Assigning the field skips the setter's write-back path.
            this.value = this.ConvertPersistenceToUiValue();
            this.Validate();
            this.RaisePropertyChanged(() => this.Value);
        }

        /// <summary>
        /// The custom format "#########0" always gives at least one digit and no group separator: 0
        /// becomes "0" and 1000000 becomes "1000000". Null, blank or non-integer model text, such
        /// as "5.0", gives an empty box.
        /// </summary>
        private string ConvertPersistenceToUiValue()
        {
            var modelValue = this.getModelValue();

            if (string.IsNullOrWhiteSpace(modelValue)
                || !int.TryParse(modelValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var intModelValue))
            {
                return string.Empty;
            }

            return intModelValue.ToString("#########0", CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Reverse direction with the same format in invariant culture. Blank or unparsable text is
        /// written as an empty string.
        /// </summary>
        private string ConvertUiToPersistenceValue()
        {
            var valueFromUi = this.value;

            if (string.IsNullOrWhiteSpace(valueFromUi)
                || !int.TryParse(valueFromUi, NumberStyles.Integer, CultureInfo.CurrentUICulture, out var intValueFromUi))
            {
                return string.Empty;
            }

            return intValueFromUi.ToString("#########0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Here both sides are parsed with NumberStyles.Float, so model text like "5.0" or "5e0"
        /// reads as 5, and the values are compared exactly. Model "7" with UI "7" gives false and
        /// skips the write; UI "8" gives true.
        /// </summary>
        private bool EvaluateValueChanged()
        {
            var valueFromUi = this.value;
            var valueFromModel = this.getModelValue();

            if (!string.IsNullOrWhiteSpace(valueFromUi)
                && !string.IsNullOrWhiteSpace(valueFromModel))
            {
                if (int.TryParse(valueFromModel, NumberStyles.Float, CultureInfo.InvariantCulture, out var valueModel) &&
                    int.TryParse(valueFromUi, NumberStyles.Float, CultureInfo.CurrentUICulture, out var valueUi))
                {
                    return valueUi != valueModel;
                }
            }
            else if (valueFromUi is null && valueFromModel is null)
            {
                // Only two null strings count as unchanged. One blank side, such as an emptied box
                // over model "3", or an unparsable side ends in true.
                return false;
            }

            return true;
        }
    }
}
