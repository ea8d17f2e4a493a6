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
    ///     Long type representation view model
    /// </summary>
    public class LongRepresentationViewModel : TypedRepresentationViewModelBase
    {
        private readonly Func<string> getModelValue;
        private readonly Action<string> setModelValue;

        private string value;

        /// <summary>
        ///     Initializes a new instance of the <see cref="LongRepresentationViewModel" /> class.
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
        /// <param name="minValue">
        ///     Minimum valid value.
        /// </param>
        /// <param name="maxValue">
        ///     Maximum valid value.
        /// </param>
        /// <param name="representation">
        ///     The name of the view that shall be used for representing this view model's content.
        /// </param>
        public LongRepresentationViewModel(Func<string> getModelValue, Action<string> setModelvalue, ICommand saveCommand, ICommand resetCommand, INotifyPropertyChanged model, string observableModelProperty,
            Visibility resetButtonVisibility, bool isNullable = false, long minValue = long.MinValue, long maxValue = long.MaxValue, string representation = "integerTextBox")
            : base(saveCommand, resetCommand, representation, model, observableModelProperty,  resetButtonVisibility, isNullable)
        {
            this.getModelValue = getModelValue;
            setModelValue = setModelvalue;
            MinValue = minValue;
            MaxValue = maxValue;
            Unit = string.Empty;
            
            // The range tooltip is formatted once here; MinValue and MaxValue cannot change later
            // because their setters are private.
            ValueToolTip = MinValue.ToString(CultureInfo.CurrentUICulture) + " ... " + MaxValue.ToString(CultureInfo.CurrentUICulture);

            // The field is set directly, not through Value, so constructing the view model never
            // writes back to the model.
            value = ConvertPersistenceToUiValue();
            Validate();
        }

        public string Unit { get; private set; }

        public long MinValue { get; private set; }

        public long MaxValue { get; private set; }

        public bool AllowNegatives
        {
            get
            {
                return true;
            }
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

                // The model is written only when validation passed and the parsed number differs,
                // so re-typing the same number in another form, such as "007" for "7", causes no
                // write.
                if (!ErrorsContainer.HasErrors && EvaluateValueChanged())
                {
                    setModelValue(ConvertUiToPersistenceValue());
                }

                RaisePropertyChanged();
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

            if (IsValidatable(() => string.IsNullOrEmpty(Value), PropertySupport.ExtractPropertyName(() => Value)))
            {
                // Parsing uses the UI culture because the text is what the user typed; the model
                // side is always invariant culture.
                if (long.TryParse(Value, NumberStyles.Integer, CultureInfo.CurrentUICulture, out var longValue))
                {
                    if (longValue < MinValue)
                    {
                        ErrorsContainer.SetErrors(() => Value, new[] { Resources.Resources.ValidatedNumericValueIsTooLow });
                        // Each range failure returns early so only one error message is set at a
                        // time.
                        return;
                    }

                    if (longValue > MaxValue)
                    {
                        ErrorsContainer.SetErrors(() => Value, new[] { Resources.Resources.ValidatedNumericValueIsTooGreat });
                        return;
                    }
                }
                else
                {
                    ErrorsContainer.SetErrors(() => Value, new[] { Resources.Resources.ValidatedNumericValueHasWrongFormat });
                }
            }
        }

        protected override void UpdateViewModel()
        {
            value = ConvertPersistenceToUiValue();
            Validate();
            // Unlike the setter, this refresh never writes back, so pulling a model change cannot
            // loop into another model write.
            this.RaisePropertyChanged(() => Value, RaisePropertyChanged);
        }

        private string ConvertPersistenceToUiValue()
        {
            string rawValue = getModelValue();

            // A model string that is blank or unparsable shows as empty text rather than raising
            // an error.
            if (!string.IsNullOrWhiteSpace(rawValue) && long.TryParse(rawValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out long longValue))
            {
                // The "#########0" format prints no group separators and at least one digit, so
                // zero shows as "0" and the UI text parses back with NumberStyles.Integer.
                return longValue.ToString("#########0", CultureInfo.CurrentUICulture);
            }

            return string.Empty;
        }

        private string ConvertUiToPersistenceValue()
        {
            string rawValue = value;

            if (!string.IsNullOrWhiteSpace(rawValue) && long.TryParse(rawValue, NumberStyles.Integer, CultureInfo.CurrentUICulture, out long longValue))
            {
                // Persistence always receives invariant-culture digits, for example "-1234",
                // whatever the UI culture is.
                return longValue.ToString("#########0", CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }

        private bool EvaluateValueChanged()
        {
            string rawUiValue = value;
            string rawPersistenceValue = getModelValue();

            if (!string.IsNullOrWhiteSpace(rawUiValue) && !string.IsNullOrWhiteSpace(rawPersistenceValue))
            {
                // Float style is accepted here, while Validate only accepts Integer style.
                if (long.TryParse(rawPersistenceValue, NumberStyles.Float, CultureInfo.InvariantCulture, out long persistenceValue)
                    && long.TryParse(rawUiValue, NumberStyles.Float, CultureInfo.CurrentUICulture, out long uiLongValue))
                {
                    return uiLongValue != persistenceValue;
                }
            }
            else if (rawUiValue == null && rawPersistenceValue == null)
            {
                return false;
            }

            // Any one-sided blank value or unparsable pair counts as a change.
            return true;
        }
    }
}
