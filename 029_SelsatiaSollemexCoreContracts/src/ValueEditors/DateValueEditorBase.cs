/*
 * Edits a model value as a nullable date with no validation. Setting Value writes a changed date
 * to the model. ResendCommand writes the current date again, is always enabled and is exposed as
 * DelegateCommand rather than ICommand. SetValueFromModel refreshes the value and the short and
 * long date texts without writing back.
 */
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Commands;
using System;
using System.Globalization;
using System.Linq.Expressions;

namespace Selsatia.Sollemex.Core.Contracts.ValueEditors
{
    public abstract class DateValueEditorBase : ValueEditorBase, IValueEditor
    {
        private DateTime? value;

        protected DateValueEditorBase(Type dotNetType, Func<object> getValueFunction, Action<object> setValueFunction)
                : base(dotNetType, getValueFunction, setValueFunction)
        {
            // There is no can-execute check here, unlike the date-and-time editor, which blocks
            // resending while Error is set.
            this.ResendCommand = new DelegateCommand(() => this.SetValueFunction(this.value));

            try
            {
                // An empty string is not mapped to null here. It reaches the conversion as is, and
                // if one of the caught exceptions follows, Value stays null.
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

        public DelegateCommand ResendCommand { get; private set; }

        public DateTime? Value
        {
            get
            {
                return this.value;
            }

            set
            {
                // If SetProperty returns false, the method returns early and the model is not
                // written.
                if (!this.SetProperty(ref this.value, value))
                {
                    return;
                }

                this.SetValueFunction(this.value);
            }
        }

        public virtual void SetValueFromModel(object newValue)
        {
            // The date is converted with the current culture, while the date-and-time editor uses
            // the invariant culture.
            this.value = newValue != null ? TypeConversion.Convert<DateTime>(newValue, CultureInfo.CurrentCulture) : (DateTime?)null;
            // "d" gives the short date and "D" below the long date. The Value getter returns the
            // field that was just set.
            this.ValueAsShortText = this.Value == null ? string.Empty : this.Value.Value.ToString("d", CultureInfo.CurrentCulture);
            this.ValueAsLongText = this.Value == null ? string.Empty : this.Value.Value.ToString("D", CultureInfo.CurrentCulture);
            this.RaisePropertyChanged(() => this.Value);
        }
    }
}
