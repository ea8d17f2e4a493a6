/*
 * Binds a nullable date and time to a date-time picker, reading and writing the model only through
 * the supplied delegates. The setter validates and forwards the value only when it is valid and
 * differs from the model's current value. On that path it raises no change notification itself;
 * otherwise it raises one. UpdateViewModel reloads from the model and refreshes notification and
 * tooltip, and the tooltip uses the current UI culture.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public class DateTimeRepresentationViewModel : TypedRepresentationViewModelBase
    {
        private readonly Func<DateTime?> getModelValue;

        private readonly Action<DateTime?> setModelValue;

        private DateTime? value;

        #region Constructors and Destructors

        public DateTimeRepresentationViewModel(Func<DateTime?> getModelValue,
                                               Action<DateTime?> setModelvalue,
                                               ICommand saveCommand,
                                               ICommand resetCommand,
                                               INotifyPropertyChanged model,
                                               string observableModelProperty,
                                               Visibility resetButtonVisibility,
                                               bool isNullable = false,
                                               string representation = "dateTimePicker")
            : base(
                saveCommand,
                resetCommand,
                representation,
                model,
                observableModelProperty,
                resetButtonVisibility,
                isNullable)
        {
            this.getModelValue = getModelValue;
            this.setModelValue = setModelvalue;
            // The first value comes from the model, and validation runs once so errors exist
            // before the first edit.
            this.value = this.getModelValue();
            this.Validate();
        }
        #endregion

        #region Properties

        public DateTime? Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
                this.Validate();
                // Both checks must pass: no validation errors, and a value that differs from the
                // model's, where two nulls count as equal.
                if(!this.ErrorsContainer.HasErrors && this.EvaluateValueChanged())
                {
                    // Value returns the field just assigned, so this passes the new value.
                    this.setModelValue(this.Value);
                }
                else
                {
                    // Raised only on this path, when the value is invalid or equals the model
                    // value; a successful write raises nothing here.
                    this.RaisePropertyChanged(nameof(Value));
                }

                this.UpdateValueToolTip();
            }
        }
        #endregion

        public override string ToString()
        {
            if(this.value != null)
            {
                return this.value.Value.ToString(CultureInfo.CurrentUICulture);
            }
            else
            {
                return string.Empty;
            }
        }

        protected sealed override void Validate()
        {
            this.ErrorsContainer.ClearErrors(() => this.Value);
            // Clears earlier errors for Value, then passes a null check on Value to the base class
            // under the property's name.
            this.IsValidatable(() => this.Value == null, PropertySupport.ExtractPropertyName(() => this.Value));
        }

        protected override void UpdateViewModel()
        {
            this.value = this.getModelValue();
            this.RaisePropertyChanged(() => this.Value, this.RaisePropertyChanged);
            this.UpdateValueToolTip();
        }

        private bool EvaluateValueChanged()
        {
            DateTime? modelValue = this.getModelValue();

            // A null and a date differ; two nulls are equal.
            return this.value != modelValue;
        }

        private void UpdateValueToolTip()
        {
            var newVlue = this.ToString();
            // A null value gives an empty string, which leaves no tooltip.
            this.ValueToolTip = string.IsNullOrEmpty(newVlue) ? null : newVlue;
        }
    }
}
