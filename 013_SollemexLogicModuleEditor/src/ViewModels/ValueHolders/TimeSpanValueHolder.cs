namespace Sollemex.LogicModule.Editor.ViewModels.ValueHolders
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Sollemex.LogicModule.Editor.Properties;
    using Sollemex.LogicModule.Editor.ViewModels;
    using Selsatia.Sollemex.Core.Contracts.ValueEditors;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal;

    /// <summary>Value editor for TimeSpan port values.</summary>
    public class TimeSpanValueHolder : TimeSpanValueEditorBase, IValueHolder
    {
        /// <summary>Initializes a new instance of the <see cref="TimeSpanValueHolder"/> class.</summary>
        /// <param name="portViewModel">The port view model.</param>
        /// <param name="dotNetType">Type of the .Net.</param>
        public TimeSpanValueHolder(ILogicPortViewModel portViewModel, Type dotNetType)
            : base(dotNetType, () => portViewModel.Model.Value, portViewModel.SetValue)
        {
            this.PortViewModel = portViewModel;
        }

        /// <summary>
        /// Gets the tooltip detail lines.
        /// </summary>
        public IList<KeyValuePair<string, string>> TooltipLines
        {
            get
            {
                var result = this.PortViewModel.GetStandardTooltipLines();
                // The example line shows the accepted duration notation, one value per unit from
                // years down to seconds.
                result.Add(new KeyValuePair<string, string>(Resources.TimeSpanExampleLabel, "1y 2M 3w 4d 5h 6m 7s"));
                return result;
            }
        }

        /// <summary>
        /// Gets the name of the port.
        /// </summary>
        public string Name
        {
            get { return this.PortViewModel.Name; }
        }

        /// <summary>
        /// Gets the underlying port view model.
        /// </summary>
        public ILogicPortViewModel PortViewModel { get; private set; }

        /// <summary>
        /// Sets the value from the underlying model.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        public override void SetValueFromModel(object newValue)
        {
            // A model value that cannot be shown as a duration is displayed as plain text instead
            // of letting the exception reach the UI.
            try
            {
                base.SetValueFromModel(newValue);
            }
            catch (FormatException)
            {
                this.SetIllegalValueFromModel(newValue);
            }
            catch (InvalidCastException)
            {
                this.SetIllegalValueFromModel(newValue);
            }
            catch (OverflowException)
            {
                this.SetIllegalValueFromModel(newValue);
            }
        }

        /// <summary>
        /// Port-type specific validation of the property value given as input value.
        /// If a validation error occurs, the result string shall be set to the encountered validation error,
        /// else to null.
        /// This method will be called after base validation, which may detect editor-specific errors.
        /// On errors reported by this validation method, the UI-level value edit code will mark the editor.
        /// </summary>
        protected override void ValidateEditDisplayText()
        {
            try
            {
                this.Error = null;

                // A null result means the text could not be parsed, which is reported as a format
                // error rather than passed to the model.
                var result = this.EditDisplayText.ToTimeSpan(CultureInfo.CurrentCulture);
                if (result.HasValue)
                {
                    this.PortViewModel.Model.Validate(result);
                }
                else
                {
                    this.Error = Resources.ValidationErrorFormatExceptionNumeric;
                }
            }
            finally
            {
                // Always refreshes the save command, even when parsing or model validation throws.
                this.SaveCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Leaves the edit box empty while still showing the raw value as short and long text, so
        /// the user sees what the model holds.
        /// </summary>
        private void SetIllegalValueFromModel(object newValue)
        {
            this.EditDisplayText = string.Empty;
            this.ValueAsShortText = TypeConversion.ConvertToString(newValue, CultureInfo.CurrentCulture);
            this.ValueAsLongText = this.ValueAsShortText;
        }
    }
}
