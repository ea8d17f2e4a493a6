/*
 * Edits a float that the model keeps as an invariant-culture string, presenting it in the current
 * UI culture. Typed text reaches the model only through the Value setter. That setter validates
 * the text against the float range, then passes it through the setter delegate when no error
 * exists and the difference from the model reaches the DecimalLimit threshold. Model-side changes
 * come back through UpdateViewModel, which re-reads the getter delegate, revalidates and raises
 * the change for Value but never writes back.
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
    public class FloatRepresentationViewModel : TypedRepresentationViewModelBase
    {
        private readonly Func<string> getModelValue;
        private readonly Action<string> setModelValue;
        private string value;

        /// <summary>
        /// Only the constructor assigns the range, DecimalLimit 2 and AllowNegatives true. The
        /// initial text goes straight into the field, so constructing the view model never writes
        /// to the model.
        /// </summary>
        public FloatRepresentationViewModel(Func<string> getModelValue, Action<string> setModelvalue, ICommand saveCommand, ICommand resetCommand, INotifyPropertyChanged model, string observableModelProperty, Visibility resetButtonVisibility, bool isNullable = false, float minValue = float.MinValue, float maxValue = float.MaxValue, string representation = "floatTextBox")
            : base(saveCommand, resetCommand, representation, model, observableModelProperty, resetButtonVisibility, isNullable)
        {
            this.getModelValue = getModelValue;
            this.setModelValue = setModelvalue;

            this.MinValue = minValue;
            this.MaxValue = maxValue;
            this.Unit = string.Empty;
            this.DecimalLimit = 2;
            this.AllowNegatives = true;

            // Tooltips for the textbox
            this.ValueToolTip = this.MinValue.ToString(CultureInfo.CurrentUICulture) + " ... " + this.MaxValue.ToString(CultureInfo.CurrentUICulture);

            this.value = this.ConvertPersistenceToUiValue();

            // Do NOT use this.RaisePropertyChanged("Value") to set the value directly in the constructor 
            // because the event is not listened to... so use this.value = this.ConvertPersistenceToUiValue() instead;

            this.Validate();
        }

        public string Unit { get; private set; }

        public float MinValue { get; private set; }

        public float MaxValue { get; private set; }

        /// <summary>
        /// EvaluateValueChanged rounds the difference to this many digits and treats 1 /
        /// 10^DecimalLimit as the smallest real change.
        /// </summary>
        public int DecimalLimit { get; private set; }

        public bool AllowNegatives { get; private set; }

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
                    // Runs only for error-free text that differs from the model by at least the
                    // threshold, so setting the same number again does not rewrite the model.
                    this.setModelValue(this.ConvertUiToPersistenceValue());
                }

                this.RaisePropertyChanged(() => this.Value);
            }
        }

        public override string ToString()
        {
            return this.value ?? string.Empty;
        }

        protected sealed override void Validate()
        {
            this.ErrorsContainer.ClearErrors(() => this.Value);
            // Parsed as a float in the UI culture with NumberStyles.Float, so group separators
            // fail as a wrong format. Bounds are inclusive: text equal to MinValue or MaxValue
            // passes.
            if (this.IsValidatable(() => string.IsNullOrEmpty(this.Value), PropertySupport.ExtractPropertyName(() => this.Value)))
            {
                float modelValue;
                if (float.TryParse(this.Value, NumberStyles.Float, CultureInfo.CurrentUICulture, out modelValue))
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

        /// <summary>
        /// Reads from the model and notifies without calling setModelValue.
        /// </summary>
        protected override void UpdateViewModel()
        {
            this.value = this.ConvertPersistenceToUiValue();
            this.Validate();
            this.RaisePropertyChanged(() => this.Value);
        }

        /// <summary>
        /// Invariant model text such as "0.5" shows as "0,5" under de-DE via "G". Null, blank or
        /// unparsable text gives an empty box.
        /// </summary>
        private string ConvertPersistenceToUiValue()
        {
            var modelValue = this.getModelValue();

            if (string.IsNullOrWhiteSpace(modelValue)
                || !float.TryParse(modelValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var floatModelValue))
            {
                return string.Empty;
            }

            return floatModelValue.ToString("G", CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Turns UI-culture text back into invariant "G" text for the model. Blank or unparsable
        /// input becomes an empty string.
        /// </summary>
        private string ConvertUiToPersistenceValue()
        {
            var valueFromUi = this.value;

            if (string.IsNullOrWhiteSpace(valueFromUi)
                || !float.TryParse(valueFromUi, NumberStyles.Float, CultureInfo.CurrentUICulture, out var floatValueFromUi))
            {
                return string.Empty;
            }

            return floatValueFromUi.ToString("G", CultureInfo.InvariantCulture);
        }

        private bool EvaluateValueChanged()
        {
            var valueFromUi = this.value;
            var valueFromModel = this.getModelValue();

            if (!string.IsNullOrWhiteSpace(valueFromUi)
                && !string.IsNullOrWhiteSpace(valueFromModel))
            {
                // valueUi is cast to double and valueModel is widened with it, so the subtraction
                // runs in double on the two parsed floats. A value like 0.1f carries a tail of
                // about 1.5e-9 after widening, far below the 0.01 step that DecimalLimit 2 uses.
                if (float.TryParse(valueFromModel, NumberStyles.Float, CultureInfo.InvariantCulture, out var valueModel) &&
                    float.TryParse(valueFromUi, NumberStyles.Float, CultureInfo.CurrentUICulture, out var valueUi))
                {
                    // The difference is rounded to DecimalLimit digits before comparing, so with
                    // DecimalLimit 2 any difference that rounds to zero is ignored.
                    return Math.Round(Math.Abs((double)valueUi - valueModel), this.DecimalLimit) >= 1 / Math.Pow(10, this.DecimalLimit);
                }
            }
            else if (valueFromUi is null && valueFromModel is null)
            {
                // Two null strings mean no change. Any other blank or unparsable combination
                // returns true and lets the setter write.
                return false;
            }

            return true;
        }
    }
}
