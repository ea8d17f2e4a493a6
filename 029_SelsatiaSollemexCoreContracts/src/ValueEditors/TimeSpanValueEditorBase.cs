using System;
using System.ComponentModel;
using System.Globalization;
using Prism.Commands;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Contracts.ValueEditors
{
    /// <summary>
    /// Base for editors that hold a time span as free text and write it back only through
    /// SaveCommand, validating the text via IDataErrorInfo.
    /// </summary>
    public abstract class TimeSpanValueEditorBase : ValueEditorBase, IDataErrorInfo, IValueEditor
    {
        private string editDisplayText;

        protected TimeSpanValueEditorBase(Type dotNetType, Func<object> getValueFunction, Action<object> setValueFunction)
            : base(dotNetType, getValueFunction, setValueFunction)
        {
            // The command can run only while the last validation left Error null, so text that
            // fails validation never reaches the model.
            SaveCommand = new DelegateCommand<string>(ExecuteSave, _ => Error == null);

            // A model value that cannot be turned into a TimeSpan leaves the editor with empty
            // text instead of failing construction.
            try
            {
                SetValueFromModel(getValueFunction());
            }
            catch (FormatException)
            {
            }
            catch (InvalidCastException)
            {
            }
            catch (OverflowException)
            {
            }
        }

        /// <summary>
        /// Gets or sets the edit display text.
        /// </summary>
        /// <value>
        /// The edit display text.
        /// </value>
        public string EditDisplayText
        {
            get => this.editDisplayText;
            set
            {
                if (this.SetProperty(ref this.editDisplayText, value))
                {
                    // The watermark depends on the text, so its binding must be refreshed whenever
                    // the text really changes.
                    this.RaisePropertyChanged(() => this.ShowWatermarkHint);
                }
            }
        }

        public bool ShowWatermarkHint => string.IsNullOrWhiteSpace(this.editDisplayText);

        /// <summary>
        /// Returns a message that describes any validation errors for this object.
        /// </summary>
        /// <value>
        /// A message that describes any validation errors for this object.
        /// </value>
        public string Error { get; protected set; }

        /// <summary>
        /// Gets the save command.
        /// </summary>
        /// <value>
        /// The save command.
        /// </value>
        public System.Windows.Input.ICommand SaveCommand { get; private set; }

        /// <inheritdoc />
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case nameof(EditDisplayText):
                        // Validation runs on every lookup for EditDisplayText, and Error is
                        // returned for any column name, including ones that were never validated.
                        ValidateEditDisplayText();
                        break;
                }

                return Error;
            }
        }

        /// <inheritdoc/>
        public virtual void SetValueFromModel(object newValue)
        {
            // A null model value shows as empty text; anything else must convert to TimeSpan or
            // the conversion exception reaches the caller.
            var actualValue = newValue == null ? default(TimeSpan?) : TypeConversion.Convert<TimeSpan>(newValue, CultureInfo.CurrentCulture);
            EditDisplayText = actualValue.HasValue ? actualValue.Value.ToDisplayString(CultureInfo.CurrentCulture) : string.Empty;
            ValueAsShortText = EditDisplayText;
            ValueAsLongText = ValueAsShortText;
        }

        private void ExecuteSave(string param)
        {
            var value = EditDisplayText.ToTimeSpan(CultureInfo.CurrentCulture);

            // A parameter of "false" in any letter case skips the write when the parsed value
            // equals the current model value; any other parameter always writes.
            if (!string.IsNullOrEmpty(param) && param.ToUpperInvariant() == "FALSE")
            {
                var currentValue = (TimeSpan?)this.GetValueFunction();

                // Only set value, when something has changed.
                if (value == currentValue)
                {
                    return;
                }
            }

            this.SetValueFunction(value);
        }

        /// <summary>
        /// Validates the <see cref="EditDisplayText" /> property and sets <see cref="Error"/> if neccessary.
        /// </summary>
        protected abstract void ValidateEditDisplayText();
    }
}
