/*
 * Edits a model value as a nullable date and time and reports validation errors through
 * IDataErrorInfo. Setting Value writes a changed value to the model at once. ResendCommand writes
 * the current value again and is enabled only while Error is null. Error is set by the derived
 * class's ValidateEditDisplayText, which the indexer runs when the binding asks about "Value".
 * SetValueFromModel refreshes the value and both display texts without writing back.
 */
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Commands;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts.ValueEditors
{
    public abstract class DateTimeValueEditorBase : ValueEditorBase, IDataErrorInfo, IValueEditor
    {
        private DateTime? value;

        protected DateTimeValueEditorBase(Type dotNetType, Func<object> getValueFunction, Action<object> setValueFunction)
                : base(dotNetType, getValueFunction, setValueFunction)
        {
            // The can-execute check reads Error, so resending is blocked while the derived
            // validation reports an error.
            this.ResendCommand = new DelegateCommand(() => this.SetValueFunction(this.value), () => this.Error == null);

            var modelValue = getValueFunction();

            try
            {
                // An empty string from the model is turned into null, so it gives no date instead
                // of reaching the conversion. A non-string value casts to null with "as", which is
                // not equal to the empty string, so it passes through unchanged.
                this.SetValueFromModel(modelValue as string != string.Empty ? modelValue : null);
            }
            catch (FormatException)
            {
                return;
            }
            catch (InvalidCastException)
            {
                return;
            }
            catch (OverflowException)
            {
                return;
            }
        }

        public string Error
        {
            get;
            protected set;
        }

        public ICommand ResendCommand { get; private set; }

        public DateTime? Value
        {
            get
            {
                return this.value;
            }

            set
            {
                // The model is written only when SetProperty returns true, so assigning the same
                // date again does not call the setter delegate.
                if (this.SetProperty(ref this.value, value))
                {
                    this.SetValueFunction(this.value);
                }
            }
        }

        public string this[string columnName]
        {
            get
            {
                // Validation runs only for "Value"; any other column name gets null without
                // validating.
                if (columnName == "Value")
                {
                    this.ValidateEditDisplayText();
                    return this.Error;
                }

                return null;
            }
        }

        public virtual void SetValueFromModel(object newValue)
        {
            // The model value is parsed with the invariant culture, while both display texts use
            // the current culture.
            this.value = newValue != null ? TypeConversion.Convert<DateTime>(newValue, CultureInfo.InvariantCulture) : (DateTime?)null;
            // "g" is the short date with short time, and "f" below is the long date with short
            // time.
            this.ValueAsShortText = this.value == null ? string.Empty : this.value.Value.ToString("g", CultureInfo.CurrentCulture);
            this.ValueAsLongText = this.value == null ? string.Empty : this.value.Value.ToString("f", CultureInfo.CurrentCulture);
            // Direct field assignment keeps the setter, and with it the write to the model, out of
            // this refresh.
            this.RaisePropertyChanged(() => this.Value);
        }

        protected abstract void ValidateEditDisplayText();
    }
}
