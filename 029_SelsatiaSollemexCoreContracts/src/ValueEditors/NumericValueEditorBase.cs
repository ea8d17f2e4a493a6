/*
 * Edits a numeric model value as text in EditDisplayText, formatted per DotNetType.
 * SetValueFromModel converts the model value to DotNetType with the invariant culture, formats it
 * with BuildStringFromValue and adds the unit to form the short and long texts. SaveCommand,
 * enabled only while Error is null, converts the edited text back with the current culture and
 * passes it to the setter delegate. The derived class's ValidateEditDisplayText sets Error and
 * runs when the binding asks about EditDisplayText. AllowDecimals and DecimalLimit are only stored
 * and notified in this class.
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
    public abstract class NumericValueEditorBase : ValueEditorBase, IDataErrorInfo, IValueEditor
    {
        /// <summary>
        /// The unit delegate is called on every read of Unit and on every SetValueFromModel, so the
        /// unit is never cached.
        /// </summary>
        private readonly Func<string> getUnitFunction;

        private bool allowDecimals;
        private int decimalLmit;
        private string editDisplayText;

        protected NumericValueEditorBase(Type dotNetType, Func<object> getValueFunction, Action<object> setValueFunction, Func<string> getUnitFunction)
                : base(dotNetType, getValueFunction, setValueFunction)
        {
            this.getUnitFunction = getUnitFunction;

            // The command takes a string parameter that ExecuteSave uses to decide whether an
            // unchanged value may be skipped.
            this.SaveCommand = new DelegateCommand<string>(this.ExecuteSave, param => this.Error == null);

            // If the first conversion fails, EditDisplayText keeps its default of null and the
            // text properties are not set here.
            try
            {
                this.SetValueFromModel(getValueFunction());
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

        public bool AllowDecimals
        {
            get
            {
                return this.allowDecimals;
            }

            set
            {
                this.SetProperty(ref this.allowDecimals, value);
            }
        }

        public int DecimalLimit
        {
            get
            {
                return this.decimalLmit;
            }

            set
            {
                this.SetProperty(ref this.decimalLmit, value);
            }
        }

        public string EditDisplayText
        {
            get
            {
                return this.editDisplayText;
            }

            set
            {
                this.SetProperty(ref this.editDisplayText, value);
            }
        }

        public string Error
        {
            get;
            protected set;
        }

        public ICommand SaveCommand { get; private set; }

        public string Unit
        {
            get
            {
                return this.getUnitFunction();
            }
        }

        public string this[string columnName]
        {
            get
            {
                // Validation runs only for EditDisplayText, but Error is returned for every column
                // name, so other columns see the last result.
                if (columnName == "EditDisplayText")
                {
                    this.ValidateEditDisplayText();
                }

                return this.Error;
            }
        }

        public virtual void SetValueFromModel(object newValue)
        {
            // A null model value gives empty text. Otherwise the value is converted to DotNetType
            // and then formatted.
            this.EditDisplayText = newValue != null ? this.BuildStringFromValue(TypeConversion.Convert(this.DotNetType, newValue, CultureInfo.InvariantCulture)) : string.Empty;
            // The unit is appended with no separator: text "12" and unit "mm" give "12mm". Empty
            // text gives an empty short text with no unit.
            this.ValueAsShortText = string.IsNullOrEmpty(EditDisplayText) ? string.Empty : EditDisplayText + this.getUnitFunction();
            this.ValueAsLongText = this.ValueAsShortText;
        }

        protected abstract void ValidateEditDisplayText();

        protected virtual void ExecuteSave(string valueAsText)
        {
            // The conversion runs before the parameter is checked, so a conversion failure comes
            // out of this call even when the save would be skipped.
            var valueToSave = TypeConversion.Convert(this.DotNetType, this.EditDisplayText, CultureInfo.CurrentCulture);

            // A parameter of "false" in any letter case makes the save conditional. Any other
            // parameter, including null or empty, always saves.
            if (!string.IsNullOrEmpty(valueAsText) && valueAsText.ToUpperInvariant() == "FALSE")
            {
                // The model value passes raw, not converted, so a boxed type other than DotNetType
                // formats as empty text. Example: DotNetType int, model 5, text "5" gives "5" on
                // both sides, so nothing is written.
                if (this.EditDisplayText == this.BuildStringFromValue(this.GetValueFunction()))
                {
                    return;
                }
            }

            this.SetValueFunction(valueToSave);
        }

        /// <summary>
        /// Each branch unboxes with "as". A value whose boxed type is not exactly DotNetType gives
        /// empty text. Any DotNetType not listed falls to the double branch.
        /// </summary>
        protected string BuildStringFromValue(object value)
        {
            if (this.DotNetType == typeof(int))
            {
                // The format "#########0" always shows at least one digit and no group separators:
                // 0 gives "0" and 1234567 gives "1234567".
                return (value as int?)?.ToString("#########0", CultureInfo.CurrentCulture) ?? string.Empty;
            }
            else if (this.DotNetType == typeof(long))
            {
                return (value as long?)?.ToString("#########0", CultureInfo.CurrentCulture) ?? string.Empty;
            }
            else if (this.DotNetType == typeof(float))
            {
                // Floats use the round-trip format so the fraction is kept, for example 2.6 stays 2.6.
                return (value as float?)?.ToString("R", CultureInfo.CurrentCulture) ?? string.Empty;
            }
            else if (this.DotNetType == typeof(ushort))
            {
                return (value as ushort?)?.ToString("#########0", CultureInfo.CurrentCulture) ?? string.Empty;
            }
            else if (this.DotNetType == typeof(uint))
            {
                return (value as uint?)?.ToString("#########0", CultureInfo.CurrentCulture) ?? string.Empty;
            }
            else if (this.DotNetType == typeof(byte))
            {
                return (value as byte?)?.ToString("#########0", CultureInfo.CurrentCulture) ?? string.Empty;
            }
            else if (this.DotNetType == typeof(ulong))
            {
                return (value as ulong?)?.ToString("#########0", CultureInfo.CurrentCulture) ?? string.Empty;
            }

            // This is reached for double and for any unlisted type. It gives text only when the
            // value is a boxed double, in general format with the current culture's decimal
            // separator.
            return (value as double?)?.ToString("G", CultureInfo.CurrentCulture) ?? string.Empty;
        }
    }
}
