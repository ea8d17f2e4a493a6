/*
 * A view model for DateTime ports. The base class receives a getter that reads the port model's
 * current value and uses the port's SetValue as its setter. SetValueFromModel lets the base class
 * format incoming values. When a value cannot be formatted, it shows the raw value as text
 * instead. ValidateEditDisplayText checks the typed Value against the port model and turns the
 * model's exceptions into localized error messages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Selsatia.Sollemex.Core.Contracts.ValueEditors;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;

using LogicModule.ObjectModel.TypeSystem;

namespace Sollemex.LogicModule.Editor.ViewModels.ValueHolders
{
    /// <summary>
    /// A view model for DateTime ports.
    /// </summary>
    public class DateTimeValueHolder : DateTimeValueEditorBase, IValueHolder
    {
        /// <summary>
        /// Only used to record exceptions that validation does not otherwise recognize.
        /// </summary>
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(DateTimeValueHolder));

        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimeValueHolder"/> class.
        /// </summary>
        /// <param name="portViewModel">Backing item with information about the port.</param>
        /// <param name="dotNetType">Item with information about the .net type of the port.</param>
        public DateTimeValueHolder(ILogicPortViewModel portViewModel, Type dotNetType)
            : base(dotNetType, (Func<object>)(() => portViewModel.Model.Value), portViewModel.SetValue)
        {
            this.PortViewModel = portViewModel;
        }

        /// <inheritdoc/>
        public IList<KeyValuePair<string, string>> TooltipLines => ValueHolderHelper.GetStandardTooltipLines(this.PortViewModel);
        /// <inheritdoc/>
        public string Name => this.PortViewModel.Name;

        /// <inheritdoc/>
        public ILogicPortViewModel PortViewModel { get; private set; }

        /// <inheritdoc />
        public override void SetValueFromModel(object newValue)
        {
            try
            {
                // The base formatting can throw on model values that do not fit the DateTime type.
                // The three exception types caught below share one fallback; any other exception
                // propagates to the caller.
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

        /// <inheritdoc/>
        protected override void ValidateEditDisplayText()
        {
            // Clear any earlier message first, so a successful validation leaves Error null.
            this.Error = null;
            try
            {
                // The typed Value is validated here, not the edited text.
                this.PortViewModel.Model.Validate(this.Value);
            }
            catch (ValueObjectConversionException)
            {
                // A conversion failure is shown with the
                // ValidationErrorInvalidCastExceptionNumeric resource text.
                this.Error = Sollemex.LogicModule.Editor.Properties.Resources.ValidationErrorInvalidCastExceptionNumeric;
            }
            catch (ValueObjectOutOfRangeException)
            {
                this.Error = Sollemex.LogicModule.Editor.Properties.Resources.ValidationErrorOutOfRangeException;
            }
            catch (Exception ex)
            {
                // Any other exception is logged together with the exception and replaced by a
                // generic message, so validation itself does not throw.
                Log.Error("Unexpected exception while validating input", ex);
                this.Error = Sollemex.LogicModule.Editor.Properties.Resources.ValueHolder_UnexpectedExceptionDuringValidation;
            }
            finally
            {
                // This runs on every path, so the resend command re-evaluates its can-execute
                // state after Error has changed.
                this.ResendCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Called if the new value is of an illegal type.
        /// </summary>
        /// <param name="newValue">The value that has come from the model.</param>
        private void SetIllegalValueFromModel(object newValue)
        {
            // Show the raw model value as a current-culture string, so the port still displays
            // what the model holds.
            this.ValueAsShortText = TypeConversion.ConvertToString(newValue, CultureInfo.CurrentCulture);
            this.ValueAsLongText = this.ValueAsShortText;
        }
    }
}
