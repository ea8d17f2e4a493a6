/*
 * Time span editor for data points that tolerates model values the base cannot take directly. When
 * the base setter throws a FormatException or InvalidCastException, a string value is parsed as a
 * TimeSpan in the current culture and set again. If that second attempt also fails, the value is
 * reset to null. Validation accepts edit text only if it converts to a TimeSpan.
 */
using System;
using System.Globalization;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.ValueEditors;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;
using CoreTimeSpanValueEditorBase = Selsatia.Sollemex.Core.Contracts.ValueEditors.TimeSpanValueEditorBase;

namespace Selsatia.Sollemex.Core.DataPoints.ValueEditors
{
    public class TimeSpanDataPointEditor : CoreTimeSpanValueEditorBase
    {
        public TimeSpanDataPointEditor(IDataPointModel datapoint, Func<object> getValueFunction, Action<object> setValueFunction)
            : base(typeof(TimeSpan), getValueFunction, setValueFunction)
        {
        }

        public override void SetValueFromModel(object newValue)
        {
            // Both format and cast failures from the base setter go to the same recovery path, not
            // to the caller.
            try
            {
                base.SetValueFromModel(newValue);
            }
            catch (FormatException)
            {
                this.SetInvalidValueFromModel(newValue);
            }
            catch (InvalidCastException)
            {
                this.SetInvalidValueFromModel(newValue);
            }
        }

        protected override void ValidateEditDisplayText()
        {
            this.Error = null;

            // Text that does not convert to a TimeSpan in the current culture sets the numeric
            // format error message from the resources.
            if (!this.EditDisplayText.ToTimeSpan(CultureInfo.CurrentCulture).HasValue)
            {
                this.Error = Resources.Resources.ValidationErrorFormatExceptionNumeric;
            }
        }

        private void SetInvalidValueFromModel(object newValue)
        {
            var textValue = newValue as string;

            // A null, empty or non-string value is not set at all, so the editor keeps what it had
            // before.
            if (!string.IsNullOrEmpty(textValue))
            {
                try
                {
                    // Calls the base directly, so a failure here is caught below rather than
                    // re-entering this recovery path. The parsed value is null when the text does
                    // not convert.
                    base.SetValueFromModel(textValue.ToTimeSpan(CultureInfo.CurrentCulture));
                }
                catch (FormatException)
                {
                    // Going through the override here is bounded. If setting null fails again,
                    // SetInvalidValueFromModel receives null, finds no text and returns.
                    this.SetValueFromModel(null);
                }
                catch (InvalidCastException)
                {
                    this.SetValueFromModel(null);
                }
            }
        }
    }
}
