using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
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
    public class TimeSpanRepresentationViewModel : TypedRepresentationViewModelBase
    {
        private readonly Func<string> getModelValue;
        private readonly Action<string> setModelValue;

        private string value;

        /// <summary>
        ///     Initializes a new instance of the <see cref="TimeSpanRepresentationViewModel" /> class.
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
        public TimeSpanRepresentationViewModel(Func<string> getModelValue, Action<string> setModelvalue, ICommand saveCommand, ICommand resetCommand, INotifyPropertyChanged model, string observableModelProperty, 
            Visibility resetButtonVisibility, bool isNullable = false, string representation = "timeSpanSelection")
            : base(saveCommand, resetCommand, representation, model, observableModelProperty,  resetButtonVisibility, isNullable)
        {
            this.getModelValue = getModelValue;
            setModelValue = setModelvalue;

            // The model's "h:m:s" string is shown in the "h m s" form, for example "1:30:0" shows
            // as "1h 30m 0s".
            value = ConvertPersistenceToUiValue();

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
                    // The persisted form is always normalised "H:M:S" with invariant digits, for
                    // example "90m" is saved as "1:30:0".
                    setModelValue(ConvertUiToPersistenceString());
                }

                RaisePropertyChanged();

                // Update value tool tip
                ValueToolTip = string.IsNullOrEmpty(this.value) ? null : this.value;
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

            // ReSharper disable InvertIf
            if (IsValidatable(() => string.IsNullOrEmpty(Value), PropertySupport.ExtractPropertyName(() => Value)))
            {
                TimeSpanValue timeSpanValue = new TimeSpanValue(Value);

                if (!timeSpanValue.IsValid)
                {
                    ErrorsContainer.SetErrors(() => Value, new[] { Resources.Resources.ValidatedNumericValueHasWrongFormat });
                }
            }
            
            // ReSharper restore InvertIf
        }

        protected override void UpdateViewModel()
        {
            // Validation is not rerun on refresh, so any earlier error stays until the next edit.
            value = ConvertPersistenceToUiValue();
            this.RaisePropertyChanged(() => Value, RaisePropertyChanged);

            // Update value tool tip
            ValueToolTip = string.IsNullOrEmpty(value) ? null : value;
        }

        private string ConvertPersistenceToUiValue()
        {
            string rawValue = getModelValue();

            // A model value that does not match digits:digits:digits shows as empty.
            if (rawValue != null && TimeSpanPersistenceRegex.IsMatch(rawValue))
            {
                var splittedValue = rawValue.Split(':');
                return splittedValue[0] + "h " + splittedValue[1] + "m " + splittedValue[2] + "s";
            }

            return string.Empty;
        }

        private string ConvertUiToPersistenceString()
        {
            TimeSpanValue timeSpanValue = new TimeSpanValue(value);
            return timeSpanValue.ToString();
        }

        private bool EvaluateValueChanged()
        {
            // As we are using a different output format than the persistence we get the ui value
            // as persistence string (which may differ from the current input string e.g. 23h ==> 23:00:00)
            // --> Thus we need to compare with our nullable value type and if not via our conversion method
            // and return the compare result
            string uiPersistenceString = ConvertUiToPersistenceString();
            // An ordinal comparison of the normalised strings is used, so "1h 0m" and "60m" both
            // give "1:0:0" and do not count as a change.
            return !uiPersistenceString.Equals(getModelValue(), StringComparison.InvariantCulture);
        }

        /// <summary>
        /// Each unit allows one or two digits and units must come in h, m, s order. Empty input
        /// also matches, because every group is optional.
        /// </summary>
        private static readonly Regex TimeSpanUiRegex = new Regex(@"^(\d{1,2}h\s*)?(\d{1,2}m\s*)?(\d{1,2}s\s*)?$");
        private static readonly Regex TimeSpanPersistenceRegex = new Regex(@"^\d+:\d+:\d+$");
        private static readonly Regex HoursRegex = new Regex(@"\d{1,2}h");
        private static readonly Regex MinutesRegex = new Regex(@"\d{1,2}m");
        private static readonly Regex SecondsRegex = new Regex(@"\d{1,2}s");

        private class TimeSpanValue
        {
            internal TimeSpanValue(string uistring)
            {
                if (!string.IsNullOrEmpty(uistring) && TimeSpanUiRegex.IsMatch(uistring))
                {
                    Hours = HoursRegex.IsMatch(uistring) ? ReceiveIntegerValue(HoursRegex.Match(uistring).Value) : 0;
                    Minutes = MinutesRegex.IsMatch(uistring) ? ReceiveIntegerValue(MinutesRegex.Match(uistring).Value) : 0;
                    Seconds = SecondsRegex.IsMatch(uistring) ? ReceiveIntegerValue(SecondsRegex.Match(uistring).Value) : 0;

                    // Overflow carries upward, for example "90s" becomes 1 m 30 s and "75m"
                    // becomes 1 h 15 m.
                    Minutes += Seconds / 60;
                    Seconds %= 60;
                    Hours += Minutes / 60;
                    Minutes %= 60;

                    // After the carry only the hours can exceed their limit, so this caps the
                    // total at 99:59:59.
                    IsValid = Seconds <= 59 && Minutes <= 59 && Hours <= 99;
                    IsNull = false;
                }
                else
                {
                    // Null or empty input means no value: it is valid, and ToString returns an
                    // empty string.
                    if (string.IsNullOrEmpty(uistring))
                    {
                        Hours = 0;
                        Minutes = 0;
                        Seconds = 0;
                        IsValid = true;
                        IsNull = true;
                    }
                    else
                    {
                        Hours = 0;
                        Minutes = 0;
                        Seconds = 0;
                        IsValid = false;
                        IsNull = false;
                    }
                }
            }

            internal int Hours { get; private set; }

            internal int Minutes { get; private set; }

            internal int Seconds { get; private set; }

            internal bool IsValid { get; private set; }

            internal bool IsNull { get; private set; }

            public override string ToString()
            {
                return !IsNull 
                    ? Hours.ToString(CultureInfo.InvariantCulture) + ":" + Minutes.ToString(CultureInfo.InvariantCulture) + ":" + Seconds.ToString(CultureInfo.InvariantCulture) 
                    : string.Empty;
            }

            private static int ReceiveIntegerValue(string text)
            {
                if (text == null)
                {
                    return 0;
                }

                // The trailing unit letter is removed before parsing, for example "12h" becomes
                // "12".
                if (int.TryParse(text.Substring(0, text.Length - 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value))
                {
                    return value;
                }

                return 0;
            }
        }
    }
}
