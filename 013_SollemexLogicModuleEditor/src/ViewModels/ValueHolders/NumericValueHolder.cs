/*
 * A view model for numeric ports. The constructor hands the base class a getter for the port
 * model's value and the port's SetValue as setter. It also passes a unit provider that reads the
 * "Unit" metadata, giving an empty string when the key is missing. Incoming values are formatted
 * by the base class; null and unconvertible values are handled here. Saving first parses the edit
 * text against DotNetType, then reads the stored value back to report any difference from what was
 * typed. The tooltip combines the standard port lines with min, max, unit and out-of-range
 * behavior taken from metadata.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

using Selsatia.Sollemex.Core.Contracts.ValueEditors;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;

using LogicModule.Engine.Core;
using LogicModule.ObjectModel.TypeSystem;

namespace Sollemex.LogicModule.Editor.ViewModels.ValueHolders
{
    /// <summary>
    /// A view model for numeric ports.
    /// </summary>
    public class NumericValueHolder : NumericValueEditorBase, IValueHolder
    {
        /// <summary>
        /// The unit shown beside the value is the port's "Unit" metadata.
        /// </summary>
        public NumericValueHolder(ILogicPortViewModel portViewModel, Type dotNetType)
            : base(dotNetType, () => portViewModel.Model.Value, portViewModel.SetValue, () => portViewModel.Model.Metadata.TryGetValue("Unit", out var unit) ? unit?.ToString() : string.Empty)
        {
            this.PortViewModel = portViewModel;
        }

        /// <inheritdoc/>
        public string Name => this.PortViewModel.Name;

        /// <inheritdoc/>
        public ILogicPortViewModel PortViewModel { get; private set; }

        /// <inheritdoc/>
        public IList<KeyValuePair<string, string>> TooltipLines
        {
            get
            {
                // The metadata lines below are appended to the list returned by the standard
                // helper.
                IList<KeyValuePair<string, string>> result = ValueHolderHelper.GetStandardTooltipLines(this.PortViewModel);
                // The key and the boundary are both "MinValue". If the metadata value equals its
                // own type's MinValue field (for example int.MinValue), the line shows "---"
                // instead of the number.
                this.AddNumericMetaData(result, "MinValue", Properties.Resources.Minimum, "MinValue");
                this.AddNumericMetaData(result, "MaxValue", Properties.Resources.Maximum, "MaxValue");
                // nameof(this.Unit) evaluates to "Unit", which is the same metadata key the
                // constructor reads the unit from.
                this.AddStringMetaData(result, nameof(this.Unit), Properties.Resources.Unit);
                if (this.PortViewModel.Model.Metadata.ContainsKey("OutOfRangeBehavior"))
                {
                    // This is a direct cast, so the stored metadata must be a boxed
                    // OutOfRangeBehavior. Behavior values other than Saturate and Reject add no
                    // line.
                    OutOfRangeBehavior oorb = (OutOfRangeBehavior)this.PortViewModel.Model.Metadata["OutOfRangeBehavior"];
                    switch (oorb)
                    {
                        case OutOfRangeBehavior.Saturate:
                            result.Add(
                                new KeyValuePair<string, string>(
                                    Properties.Resources.OutOfRangeBehaviour,
                                    Properties.Resources.Saturation));
                            break;
                        case OutOfRangeBehavior.Reject:
                            // Input ports describe rejection with the DisableLogicPage text; every
                            // other port type uses the SkipEvent text.
                            string rejectionDescription = this.PortViewModel.Model.InputOrOutput == PortType.Input
                                ? Properties.Resources.DisableLogicPage
                                : Properties.Resources.SkipEvent;
                            result.Add(
                                new KeyValuePair<string, string>(
                                    Properties.Resources.OutOfRangeBehaviour,
                                    rejectionDescription));
                            break;
                    }
                }

                return result;
            }
        }

        /// <inheritdoc />
        public override void SetValueFromModel(object newValue)
        {
            // A null value clears all three texts and skips the base formatting entirely.
            if (newValue == null)
            {
                this.EditDisplayText = string.Empty;
                this.ValueAsShortText = string.Empty;
                this.ValueAsLongText = string.Empty;
                return;
            }

            try
            {
                // If the base formatting throws an overflow, cast or format exception, the raw
                // text is shown instead.
                base.SetValueFromModel(newValue);
            }
            catch (OverflowException)
            {
                this.SetIllegalValueFromModel(newValue);
            }
            catch (InvalidCastException)
            {
                this.SetIllegalValueFromModel(newValue);
            }
            catch (FormatException)
            {
                this.SetIllegalValueFromModel(newValue);
            }

            // Both the normal path and the fallback path end with the long text equal to the short
            // text.
            this.ValueAsLongText = this.ValueAsShortText;
        }

        /// <inheritdoc />
        protected override void ExecuteSave(string valueAsText)
        {
            object newValue;
            try
            {
                // EditDisplayText is parsed here, not the valueAsText parameter. If parsing fails,
                // a notification is raised and the method returns before the base save runs.
                newValue = TypeConversion.Convert(this.DotNetType, this.EditDisplayText, CultureInfo.CurrentCulture);
            }
            catch (FormatException)
            {
                this.PortViewModel.OnNotification(Properties.Resources.LogicPortViewModel_FormatExceptionDuringSetValue);
                return;
            }
            catch (InvalidCastException)
            {
                this.PortViewModel.OnNotification(Properties.Resources.LogicPortViewModel_FormatExceptionDuringSetValue);
                return;
            }
            catch (OverflowException)
            {
                this.PortViewModel.OnNotification(Properties.Resources.LogicPortViewModel_FormatExceptionDuringSetValue);
                return;
            }

            // The base save is reached only when the edit text parsed into the port's .NET type.
            base.ExecuteSave(valueAsText);

            // Read back the value the port now holds and format it in the same way as the parsed
            // input. If the strings differ, the message gets both; for example, entering 300 where
            // 255 was stored yields expected "300" and actual "255".
            this.EditDisplayText = this.BuildStringFromValue(this.GetValueFunction());
            string expected = this.BuildStringFromValue(newValue);
            if (this.EditDisplayText != expected)
            {
                this.PortViewModel.OnNotification(
                    string.Format(
                        CultureInfo.CurrentUICulture,
                        Properties.Resources.ValueOutOfRangeMessage,
                        expected,
                        this.EditDisplayText));
            }
        }

        /// <inheritdoc />
        protected override void ValidateEditDisplayText()
        {
            // The edit text itself is validated. Conversion and range errors show their own
            // message, while any other exception shows its full ToString output.
            this.Error = null;
            try
            {
                this.PortViewModel.Model.Validate(this.EditDisplayText);
            }
            catch (ValueObjectConversionException ex)
            {
                this.Error = ex.Message;
            }
            catch (ValueObjectOutOfRangeException ex)
            {
                this.Error = ex.Message;
            }
            catch (Exception ex)
            {
                this.Error = ex.ToString();
            }
            finally
            {
                // This runs after every validation, so the save command's can-execute state
                // follows the new Error value.
                this.SaveCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Called if the new value is of an illegal type.
        /// </summary>
        /// <param name="newValue">The value that has come from the model.</param>
        private void SetIllegalValueFromModel(object newValue)
        {
            // Clear the edit text, and append the unit directly to the raw string, for example
            // "abc" plus unit "V" becomes "abcV". An empty conversion result stays empty.
            this.EditDisplayText = string.Empty;
            string illegalString = (string)TypeConversion.Convert(typeof(string), newValue, CultureInfo.CurrentCulture);
            this.ValueAsShortText = string.IsNullOrEmpty(illegalString)
                                   ? string.Empty
                                   : illegalString + this.Unit;
        }

        /// <summary>
        /// Adds a localized numeric metadata to the tooltip list
        /// </summary>
        /// <param name="result">The result list.</param>
        /// <param name="key">The key of the metadata value.</param>
        /// <param name="localizedKey">The localized key of the metadata.</param>
        /// <param name="boundary">Optional boundary related the metadata, such as max or min.</param>
        private void AddNumericMetaData(ICollection<KeyValuePair<string, string>> result, string key, string localizedKey, string boundary = null)
        {
            if (this.PortViewModel.Model.Metadata.TryGetValue(key, out object metaData) && metaData != null)
            {
                if (boundary != null)
                {
                    // Look up a public field named by the boundary on the metadata's runtime type.
                    // For example, a double equal to double.MaxValue matches and is shown as
                    // "---".
                    FieldInfo fi = metaData.GetType().GetField(boundary);
                    if (fi != null && fi.GetValue(null).Equals(metaData))
                    {
                        result.Add(new KeyValuePair<string, string>(localizedKey, "---"));
                        return;
                    }
                }

                // Any other value is formatted and gets the unit suffix only when the result is
                // non-empty. The entry is still added when the formatted text is empty.
                string data = this.BuildStringFromValue(metaData);
                if (!string.IsNullOrEmpty(data))
                {
                    data += this.Unit;
                }

                result.Add(new KeyValuePair<string, string>(localizedKey, data));
            }
        }

        /// <summary>
        /// Adds a localized string metadata to the tooltip list
        /// </summary>
        /// <param name="result">The result list.</param>
        /// <param name="key">The key of the metadata value.</param>
        /// <param name="localizedKey">The localized key of the metadata.</param>
        private void AddStringMetaData(ICollection<KeyValuePair<string, string>> result, string key, string localizedKey)
        {
            // String metadata is listed only when the key exists and its value is not null.
            if (this.PortViewModel.Model.Metadata.TryGetValue(key, out object metaData) && metaData != null)
            {
                result.Add(new KeyValuePair<string, string>(localizedKey, metaData.ToString()));
            }
        }
    }
}
