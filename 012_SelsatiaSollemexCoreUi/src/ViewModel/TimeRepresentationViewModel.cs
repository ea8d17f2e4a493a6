using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    /// <summary>
    ///     Time type representation view model
    /// </summary>
    public class TimeRepresentationViewModel : TypedRepresentationViewModelBase
    {
        private readonly Func<TimeSpan?> getModelValue;
        private readonly Action<TimeSpan?> setModelValue;

        private TimeSpan? value;

        /// <summary>
        ///     Initializes a new instance of the <see cref="TimeRepresentationViewModel" /> class.
        /// </summary>
        /// <param name="getModelValue">
        ///     A provider that returns the current model's value of the representation's type.
        /// </param>
        /// <param name="setModelvalue">
        ///     A provider that sets the current model's value of the representation's type.
        /// </param>
        /// <param name="saveCommand">
        ///     A command that triggers a save to the persistence that is responsible for storing the model.
        /// </param>
        /// <param name="resetCommand">
        ///     A command that resets the value to the model's current persistenced value.
        /// </param>
        /// <param name="model">
        ///     The model object.
        /// </param>
        /// <param name="observableModelProperty">
        ///     The Observable model property that maps to the this representation.
        /// </param> 
        /// <param name="resetButtonVisibility">
        ///     The visibility of the reset button
        /// </param>
        /// <param name="isNullable">
        ///     Defines if the value is nullable.
        /// </param>
        /// <param name="representation">
        ///     The name of the view that shall be used for representing this view model's content.
        /// </param>
        public TimeRepresentationViewModel(Func<TimeSpan?> getModelValue, Action<TimeSpan?> setModelvalue, ICommand saveCommand, ICommand resetCommand, INotifyPropertyChanged model, string
                observableModelProperty, Visibility resetButtonVisibility, bool isNullable = false,
            string representation = "timeSelection")
            : base(saveCommand, resetCommand, representation, model, observableModelProperty,  resetButtonVisibility, isNullable)
        {
            this.getModelValue = getModelValue;
            setModelValue = setModelvalue;

            // The field is set directly so construction never writes back to the model.
            value = this.getModelValue();

            Validate();
        }

        public TimeSpan? Value
        {
            get => value;

            set
            {
                this.value = value;
                Validate();

                if (!ErrorsContainer.HasErrors && EvaluateValueChanged())
                {
                    setModelValue(this.value);
                }

                RaisePropertyChanged();

                UpdateValueToolTip();
            }
        }

        public override string ToString()
        {
            if (value.HasValue)
            {
                TimeSpan span = value.Value;
                // Whole days are folded into hours, so 1 day 2 h 5 min shows as "26:5:0". The
                // parts are not zero-padded.
                int hours = span.Days * 24 + span.Hours;
                int minutes = span.Minutes;
                int seconds = span.Seconds;
                return hours.ToString(CultureInfo.CurrentUICulture) + ":" + minutes.ToString(CultureInfo.CurrentUICulture) + ":" + seconds.ToString(CultureInfo.CurrentUICulture);
            }

            return string.Empty;
        }

        protected sealed override void Validate()
        {
            ErrorsContainer.ClearErrors(() => Value);

            // Only the nullability rule is checked here, because any TimeSpan value is accepted.
            IsValidatable(() => !Value.HasValue, PropertySupport.ExtractPropertyName(() => Value));
        }

        protected override void UpdateViewModel()
        {
            // No Validate call happens on refresh; the errors from the last edit remain until the
            // next set.
            value = getModelValue();
            this.RaisePropertyChanged(() => Value, RaisePropertyChanged);
            UpdateValueToolTip();
        }

        private bool EvaluateValueChanged()
        {
            TimeSpan? uiValue = value;
            TimeSpan? persistenceValue = getModelValue();

            // A null on only one side counts as a change, and two nulls count as no change.
            if (uiValue.HasValue != persistenceValue.HasValue)
            {
                return true;
            }

            if (!uiValue.HasValue)
            {
                return false;
            }

            return uiValue.GetValueOrDefault() != persistenceValue.GetValueOrDefault();
        }

        /// <summary>
        /// Update the provided value tool tip
        /// </summary>
        private void UpdateValueToolTip()
        {
            string valueToolTip = ToString();
            ValueToolTip = string.IsNullOrEmpty(valueToolTip) ? null : valueToolTip;
        }
    }
}
