using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    /// <summary>
    ///     String type representation view model
    /// </summary>
    public class StringRepresentationViewModel : TypedRepresentationViewModelBase
    {
        private readonly Func<string> getModelValue;
        private readonly Action<string> setModelValue;

        private string value;

        /// <summary>
        ///     Initializes a new instance of the <see cref="StringRepresentationViewModel" /> class.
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
        public StringRepresentationViewModel(Func<string> getModelValue, Action<string> setModelvalue, ICommand saveCommand, ICommand resetCommand, INotifyPropertyChanged model, string observableModelProperty,
            Visibility resetButtonVisibility, bool isNullable = false, string representation = "textBox")
            : base(saveCommand, resetCommand, representation, model, observableModelProperty, resetButtonVisibility, isNullable)
        {
            this.getModelValue = getModelValue;
            setModelValue = setModelvalue;

            // The setter runs here, so construction validates, may write the model if the value
            // differs, and sets the tooltip.
            Value = this.getModelValue();

            Validate();
        }

        public string Value
        {
            get
            {
                return value;
            }

            set
            {
                this.value = value;
                Validate();

                if (!ErrorsContainer.HasErrors && EvaluateValueChanged())
                {
                    // The raw text is stored unchanged; this type has no conversion step.
                    setModelValue(this.value);
                }

                RaisePropertyChanged();

                // An empty string becomes a null tooltip so that no empty tooltip is shown.
                ValueToolTip = string.IsNullOrEmpty(value) ? null : value;
            }
        }

        /// <see cref="IRepresentationViewModel.ToString"/>
        public override string ToString()
        {
            return value ?? string.Empty;
        }

        protected sealed override void Validate()
        {
            ErrorsContainer.ClearErrors(() => Value);

            // When nullable, empty text is accepted. When not nullable, null skips the check and
            // only an empty string is reported as an error.
            if ((IsNullable && !string.IsNullOrEmpty(Value)) || (!IsNullable && Value != null))
            {
                if (string.IsNullOrEmpty(Value))
                {
                    ErrorsContainer.SetErrors(() => Value, new[] { "The value must not be empty." });
                }
            }   
        }

        protected override void UpdateViewModel()
        {
            // Going through the setter means a refresh also validates and raises the change and
            // tooltip updates.
            Value = getModelValue();
        }

        private bool EvaluateValueChanged()
        {
            // This is an ordinal string comparison, so null and empty count as different values.
            return value != getModelValue();
        }
    }
}
