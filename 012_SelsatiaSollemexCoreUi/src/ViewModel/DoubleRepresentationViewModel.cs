/*
 * Edits a double that the model stores as an invariant-culture string and the view shows in the
 * current UI culture. The getter and setter delegates passed to the constructor are the only link
 * to that string. Text set through Value is checked against MinValue and MaxValue. It is written
 * back through the setter delegate only when the error container is empty and EvaluateValueChanged
 * sees a real difference. UpdateViewModel goes the other way: it reloads the text from the model,
 * revalidates and notifies the view without writing back.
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
    public class DoubleRepresentationViewModel : TypedRepresentationViewModelBase
    {
        private readonly Func<string> getModelValue;
        private readonly Action<string> setModelValue;
        private string value;

        /// <summary>
        /// MinValue, MaxValue, DecimalLimit 2 and AllowNegatives true have private setters that
        /// only this constructor uses, so changing them means a new instance. Validate runs last so
        /// that a stored value outside the range is already flagged when the view first binds.
        /// </summary>
        public DoubleRepresentationViewModel(Func<string> getModelValue, Action<string> setModelvalue, ICommand saveCommand, ICommand resetCommand, INotifyPropertyChanged model, string observableModelProperty, Visibility resetButtonVisibility, bool isNullable = false, double minValue = double.MinValue, double maxValue = double.MaxValue, string representation = "floatTextBox")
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

        public double MinValue { get; private set; }

        public double MaxValue { get; private set; }

        /// <summary>
        /// EvaluateValueChanged uses this to set its change threshold at 1 / 10^DecimalLimit, which
        /// is 0.01 for the default of 2.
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
                    // Any error in the container blocks the write, so the model keeps its last
                    // accepted value while the invalid text stays in the box.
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
            // NumberStyles.Float allows a sign, a decimal point and an exponent but no group
            // separator. Under en-US, "1e3" passes as 1000 while "1,000.5" gets the wrong-format
            // error. Both bounds are inclusive.
            if (this.IsValidatable(() => string.IsNullOrEmpty(this.Value), PropertySupport.ExtractPropertyName(() => this.Value)))
            {
                double modelValue;
                if (double.TryParse(this.Value, NumberStyles.Float, CultureInfo.CurrentUICulture, out modelValue))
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
            this.value = this.ConvertPersistenceToUiValue();
            this.Validate();
            this.RaisePropertyChanged(() => this.Value);
        }

        /// <summary>
        /// Model text is read as invariant and shown with "G" in the UI culture, so "1234.5"
        /// appears as "1234,5" under de-DE. Null, blank or unparsable model text shows as an empty
        /// box.
        /// </summary>
        private string ConvertPersistenceToUiValue()
        {
            var modelValue = this.getModelValue();

            if (string.IsNullOrWhiteSpace(modelValue)
                || !double.TryParse(modelValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var doubleModelValue))
            {
                return string.Empty;
            }

            return doubleModelValue.ToString("G", CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Reverse of ConvertPersistenceToUiValue: "1234,5" typed under de-DE is stored as
        /// "1234.5". Blank or unparsable text is stored as an empty string.
        /// </summary>
        private string ConvertUiToPersistenceValue()
        {
            var valueFromUi = this.value;

            if (string.IsNullOrWhiteSpace(valueFromUi)
                || !double.TryParse(valueFromUi, NumberStyles.Float, CultureInfo.CurrentUICulture, out var doubleValueFromUi))
            {
                return string.Empty;
            }

            return doubleValueFromUi.ToString("G", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each side is parsed in its own culture, and the difference is rounded to DecimalLimit
        /// digits. With 2 digits, model "1.001" against UI "1.004" differs by 0.003, which rounds
        /// to 0 and gives false. Model "1.004" against UI "1.01" differs by 0.006, which rounds to
        /// 0.01 and gives true.
        /// </summary>
        private bool EvaluateValueChanged()
        {
            var valueFromUi = this.value;
            var valueFromModel = this.getModelValue();

            if (!string.IsNullOrWhiteSpace(valueFromUi)
                && !string.IsNullOrWhiteSpace(valueFromModel))
            {
                if (double.TryParse(valueFromModel, NumberStyles.Float, CultureInfo.InvariantCulture, out var valueModel) &&
                    double.TryParse(valueFromUi, NumberStyles.Float, CultureInfo.CurrentUICulture, out var valueUi))
                {
                    return Math.Round(Math.Abs(valueUi - valueModel), this.DecimalLimit) >= 1 / Math.Pow(10, this.DecimalLimit);
                }
            }
            else if (valueFromUi is null && valueFromModel is null)
            {
                // Only two null strings count as unchanged. One blank side, such as an emptied box
                // over model "5", or an unparsable side falls through to true.
                return false;
            }

            return true;
        }
    }
}
