/*
 * Edits a model value as plain text. The model value is converted to a string with the current
 * culture into EditDisplayText, which also serves as the short and long text. SaveCommand, enabled
 * only while Error is null, writes the edited text to the model unchanged as a string. Error is
 * set by the derived class's ValidateEditDisplayText, which runs when the binding asks about
 * EditDisplayText and after every public SetValueFromModel.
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
    public abstract class StringValueEditorBase : ValueEditorBase, IDataErrorInfo, IValueEditor
    {
        private string editDisplayText;

        protected StringValueEditorBase(Type dotNetType, Func<object> getValueFunction, Action<object> setValueFunction)
                : base(dotNetType, getValueFunction, setValueFunction)
        {
            this.SaveCommand = new DelegateCommand(this.ExecuteSave, () => this.Error == null);

            try
            {
                // The constructor uses the internal variant, so the abstract validation is not
                // called before the derived class's constructor body has run.
                this.SetValueFromModelInternal(getValueFunction());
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

        public string this[string columnName]
        {
            get
            {
                // Only EditDisplayText triggers validation, yet every column name gets the current
                // Error.
                if (columnName == "EditDisplayText")
                {
                    this.ValidateEditDisplayText();
                }

                return this.Error;
            }
        }

        public void SetValueFromModel(object newValue)
        {
            this.SetValueFromModelInternal(newValue);

            // Validation runs after loading, so Error and the save command's enabled state match
            // the new text.
            this.ValidateEditDisplayText();
        }

        protected abstract void ValidateEditDisplayText();

        private void ExecuteSave()
        {
            // The text is passed without conversion, so the model receives a string whatever
            // DotNetType is.
            this.SetValueFunction(this.editDisplayText);
        }

        private void SetValueFromModelInternal(object newValue)
        {
            // A null model value becomes empty text rather than null.
            this.EditDisplayText = newValue == null ? string.Empty : TypeConversion.ConvertToString(newValue, CultureInfo.CurrentCulture);
            this.ValueAsLongText = this.EditDisplayText;
            this.ValueAsShortText = this.EditDisplayText;
        }
    }
}
