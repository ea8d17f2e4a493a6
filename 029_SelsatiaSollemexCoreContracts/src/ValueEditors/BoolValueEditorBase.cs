/*
 * Holds a model value as a nullable bool for display and sends edits back only through
 * ToggleCommand. The model value is read once through the getter delegate in the constructor, and
 * again whenever SetValueFromModel is called. ToggleCommand parses its string parameter and hands
 * the resulting bool to the setter delegate. Assigning Value changes only local state and raises
 * notification; it never writes to the model.
 */
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Commands;
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts.ValueEditors
{
    public abstract class BoolValueEditorBase : ValueEditorBase, IValueEditor
    {
        private bool? value;

        protected BoolValueEditorBase(Type dotNetType, Func<object> getValueFunction, Action<object> setValueFunction)
                : base(dotNetType, getValueFunction, setValueFunction)
        {
            // The command is created without a can-execute check, so its enabled state never
            // depends on this editor's state.
            this.ToggleCommand = new DelegateCommand<string>(this.Toggle);

            // Conversion failures of the first model value are caught so the editor can still be
            // built; Value then stays null.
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

        public ICommand ToggleCommand { get; private set; }

        public bool? Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.SetProperty(ref this.value, value);
            }
        }

        public virtual void SetValueFromModel(object newValue)
        {
            // A null model value gives null; any other value goes through TypeConversion with the
            // current culture and may throw one of the exceptions caught in the constructor.
            this.value = newValue != null ? TypeConversion.Convert<bool>(newValue, CultureInfo.CurrentCulture) : (bool?)null;
            // The short text is "1" for true, "0" for false and empty for null.
            this.ValueAsShortText = this.value == null ? string.Empty : this.value.Value ? "1" : "0";
            this.ValueAsLongText = this.ValueAsShortText;
            // The field was assigned directly, bypassing the setter, so the change notification
            // has to be raised here by hand.
            this.RaisePropertyChanged(() => this.Value);
        }

        private void Toggle(string param)
        {
            if (string.IsNullOrEmpty(param))
            {
                throw new ArgumentNullException(nameof(param));
            }

            // bool.Parse accepts "true" or "false" in any letter case and throws FormatException
            // for other text. Null or empty text is rejected just above. Value itself is not
            // changed here.
            this.SetValueFunction(bool.Parse(param));
        }
    }
}
