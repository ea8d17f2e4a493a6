/*
 * Binds a nullable date to a date picker, reading and writing the model only through the supplied
 * delegates. The setter validates first. It writes back only when there are no errors and the
 * value differs from what the model holds at that moment. UpdateViewModel pulls the model value
 * back in and refreshes the notification and tooltip. The tooltip shows the date in the current UI
 * culture, or nothing when the value is null.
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
    public class DateRepresentationViewModel : TypedRepresentationViewModelBase
    {
        private readonly Func<DateTime?> getModelValue;

        private readonly Action<DateTime?> setModelValue;

        private DateTime? value;

        #region Constructors and Destructors

        public DateRepresentationViewModel(Func<DateTime?> getModelValue,
                                           Action<DateTime?> setModelvalue,
                                           ICommand saveCommand,
                                           ICommand resetCommand,
                                           INotifyPropertyChanged model,
                                           string observableModelProperty,
                                           Visibility resetButtonVisibility,
                                           bool isNullable = false,
                                           string representation = "datePicker")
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
            // The first value comes from the model, and validation runs once so errors are known
            // before any edit.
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
                // ErrorsContainer is read after Validate. An unchanged value, such as null while
                // the model also holds null, is not written.
                if(!this.ErrorsContainer.HasErrors && this.EvaluateValueChanged())
                {
                    this.setModelValue(this.value);
                }

                // Raised whether or not the model was written.
                this.RaisePropertyChanged(nameof(Value));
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

            // Nullable comparison: two nulls are equal, while a null and a date differ.
            return this.value != modelValue;
        }

        private void UpdateValueToolTip()
        {
            var newVlue = this.ToString();
            // An empty string from ToString, meaning a null value, clears the tooltip.
            this.ValueToolTip = string.IsNullOrEmpty(newVlue) ? null : newVlue;
        }
    }
}
