/*
 * Base editor for an optional time value. It reads the initial value through the get function,
 * keeps short and long display texts, and writes user edits back through the set function.
 * SetValueFromModel assigns the field directly, so loading from the model never writes back. The
 * Value setter writes back only on an actual change.
 */
using System;
using System.Globalization;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Contracts.ValueEditors
{
    public abstract class TimeValueEditorBase : ValueEditorBase, IValueEditor
    {
        private TimeSpan? value;

        protected TimeValueEditorBase(Type dotNetType, Func<object> getValueFunction, Action<object> setValueFunction)
            : base(dotNetType, getValueFunction, setValueFunction)
        {
            // SetValueFromModel is virtual, so an override runs before the derived constructor
            // body. Format, cast and overflow failures leave the editor empty, while any other
            // exception propagates.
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

        public TimeSpan? Value
        {
            get => value;
            set
            {
                // SetProperty returns false for an equal value, so assigning the same time again
                // does not call the set function.
                if (SetProperty(ref this.value, value))
                {
                    SetValueFunction(this.value);
                }
            }
        }

        /// <summary>
        /// Sets the value from the model.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        public virtual void SetValueFromModel(object newValue)
        {
            if (newValue == null)
            {
                value = null;
                ValueAsLongText = string.Empty;
                ValueAsShortText = string.Empty;
            }
            else
            {
                // The model value is converted with the invariant culture, while the display text
                // is formatted with the current culture.
                value = newValue.Convert<TimeSpan?>(CultureInfo.InvariantCulture);
                ValueAsShortText = value.Value.ToString("t", CultureInfo.CurrentCulture);
                ValueAsLongText = ValueAsShortText;
            }

            // This notification is raised by hand because the field was assigned directly,
            // bypassing SetProperty.
            this.RaisePropertyChanged(() => this.Value);
        }
    }
}
