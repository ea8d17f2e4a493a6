/*
 * Checks a candidate value against a parameter model's type and constraints in two forms:
 * ValidateValue returns one verdict and EvaluateErrors lists resource messages. Both dispatch on
 * the model's interface in the same order to per-type helpers. These helpers share the range,
 * resolution, regex and encoded-length checks, so the two forms must keep giving matching answers.
 * A value must already be the exact boxed CLR type the model expects; nothing is converted or
 * parsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Localization;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using System.Text.RegularExpressions;
using System.Text;

namespace Selsatia.Sollemex.Core.Ui.Parameter
{
    /// <summary>
    /// Represents an evaluator to check parameter is valid or not.
    /// </summary>
    public class ParameterValueEvaluator : IParameterValueEvaluator
    {
        /// <summary>
        /// Static logger shared by every instance. It only records, at debug level, model types
        /// that neither dispatcher handles.
        /// </summary>
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(ParameterValueEvaluator));

        /// <inheritdoc cref="IParameterValueEvaluator"/>
        public bool ValidateValue(IParameterModel parameter, object value)
        {
            // The first matching interface wins, so a model implementing several of these is
            // checked as the earliest one. EvaluateErrors tests them in the same order, so both
            // methods pick the same rules.
            if (parameter is IParameterBoolModel boolModel)
            {
                return ValidateBoolValue(boolModel, value);
            }
            else if (parameter is IParameterChannelModel channelModel)
            {
                return ValidateChannelValue(channelModel, value);
            }
            else if (parameter is IParameterChannelRefModel channelRefModel)
            {
                return ValidateChannelRefValue(channelRefModel, value);
            }
            else if (parameter is IParameterCharModel charModel) 
            {
                return ValidateCharValue(charModel, value);
            }
            else if (parameter is IParameterEnumModel enumModel)
            {
                return ValidateEnumValue(enumModel, value);
            }
            else if (parameter is IParameterFloatModel floatModel)
            {
                return ValidateFloatValue(floatModel, value);
            }
            else if (parameter is IParameterIntModel intModel)
            {
                return ValidateIntValue(intModel, value);
            }
            else if (parameter is IParameterStringModel stringModel)
            {
                return ValidateStringValue(stringModel, value);
            }
            else if (parameter is IParameterUIntModel uIntModel)
            {
                return ValidateUIntValue(uIntModel, value);
            }
            else
            {
                // Unhandled model types count as valid here, matching the empty error list
                // EvaluateErrors returns for them.
                Log.Debug($"Type {parameter.GetType().Name} is not implemented.");
                return true;
            }
        }

        /// <inheritdoc cref="IParameterValueEvaluator"/>
        public IEnumerable<string> EvaluateErrors(IParameterModel parameter, object value)
        {
            // This method is not an iterator, so the type dispatch runs at once. Each helper it
            // returns uses yield, so its checks run only when the caller enumerates the result,
            // and run again on each enumeration.
            if (parameter is IParameterBoolModel boolModel)
            {
                return EvaluateBoolErrors(boolModel, value);
            }
            else if (parameter is IParameterChannelModel channelModel)
            {
                return EvaluateChannelErrors(channelModel, value);
            }
            else if (parameter is IParameterChannelRefModel channelRefModel)
            {
                return EvaluateChannelRefErrors(channelRefModel, value);
            }
            else if (parameter is IParameterCharModel charModel)
            {
                return EvaluateCharErrors(charModel, value);
            }
            else if (parameter is IParameterEnumModel enumModel)
            {
                return EvaluateEnumErrors(enumModel, value);
            }
            else if (parameter is IParameterFloatModel floatModel)
            {
                return EvaluateFloatErrors(floatModel, value);
            }
            else if (parameter is IParameterIntModel intModel)
            {
                return EvaluateIntErrors(intModel, value);
            }
            else if (parameter is IParameterStringModel stringModel)
            {
                return EvaluateStringErrors(stringModel, value);
            }
            else if (parameter is IParameterUIntModel uIntModel)
            {
                return EvaluateUIntErrors(uIntModel, value);
            }
            else
            {
                Log.Debug($"Type {parameter.GetType().Name} is not implemented.");
                return new string[] { };
            }
        }

        private bool ValidateBoolValue(IParameterBoolModel parameter, object value)
        {
            // Only the exact boxed type passes; null, and a string such as "true", fail.
            return value is bool;
        }

        private bool ValidateChannelValue(IParameterChannelModel parameter, object value)
        {
            return value is string;
        }

        private bool ValidateChannelRefValue(IParameterChannelRefModel parameter, object value)
        {
            return value is string;
        }

        private bool ValidateCharValue(IParameterCharModel parameter, object value)
        {
            return value is char;
        }

        private bool ValidateEnumValue(IParameterEnumModel parameter, object value)
        {
            // The value must be a string present in the model's Values; null or any other type
            // fails before the lookup.
            return value is string valueAsString && parameter.Values.Contains(valueAsString);
        }

        private bool ValidateFloatValue(IParameterFloatModel parameter, object value)
        {
            // A boxed int or Single is not a double and fails. NaN fails at the first comparison,
            // and short-circuiting keeps it from reaching the decimal cast in EvaluateResolution.
            // With Min 0, Max 10 and Resolution 0.5, 2.5 passes the range and resolution checks,
            // while 2.3 fails resolution.
            if (value is double doubleValue)
            {
                return doubleValue <= parameter.Max
                    && doubleValue >= parameter.Min
                    && EvaluateResolution(doubleValue, parameter.Resolution)
                    && doubleValue.GetDecimalDigits() <= parameter.DecimalDigits;
            }

            return false;
        }

        private bool ValidateIntValue(IParameterIntModel parameter, object value)
        {
            if (value is int intValue)
            {
                // Range bounds are inclusive. With Min 0, Max 100 and Resolution 5, the values 0,
                // 25 and 100 pass, and 27 fails because 27/5 is 5.4.
                return intValue <= parameter.Max && intValue >= parameter.Min && EvaluateResolution(intValue, parameter.Resolution);
            }

            return false;
        }

        private bool ValidateStringValue(IParameterStringModel parameter, object value)
        {
            // Both the regex and the encoded byte length must hold; the same two helpers drive
            // EvaluateStringErrors.
            return value is string stringValue && EvaluateStringExpression(stringValue, parameter.ValidityExpression) && EvaluateStringEncodingLength(stringValue, parameter.Encoding, parameter.ByteLength);
        }

        private bool ValidateUIntValue(IParameterUIntModel parameter, object value)
        {
            if (value is uint uintValue)
            {
                // A boxed int is not a uint, so even a non-negative int value fails here.
                return uintValue <= parameter.Max && uintValue >= parameter.Min && EvaluateResolution(uintValue, parameter.Resolution);
            }

            return false;
        }

        private IEnumerable<string> EvaluateBoolErrors(IParameterBoolModel parameter, object value)
        {
            // The single-type error iterators yield at most one generic message, and they yield it
            // for null as well as for any other wrong type.
            if (!(value is bool))
            {
                yield return Resources.Resources.ParameterValueIsNotValid;
            }
        }

        private IEnumerable<string> EvaluateChannelErrors(IParameterChannelModel parameter, object value)
        {
            if (!(value is string))
            {
                yield return Resources.Resources.ParameterValueIsNotValid;
            }
        }

        private IEnumerable<string> EvaluateChannelRefErrors(IParameterChannelRefModel parameter, object value)
        {
            if (!(value is string))
            {
                yield return Resources.Resources.ParameterValueIsNotValid;
            }
        }

        private IEnumerable<string> EvaluateCharErrors(IParameterCharModel parameter, object value)
        {
            if (!(value is char))
            {
                yield return Resources.Resources.ParameterValueIsNotValid;
            }
        }

        private IEnumerable<string> EvaluateEnumErrors(IParameterEnumModel parameter, object value)
        {
            // The cast after the type test cannot fail, since || stops on a non-string value.
            if (!(value is string) || !parameter.Values.Contains((string) value))
            {
                yield return Resources.Resources.ParameterValueIsNotValid;
            }
        }

        private IEnumerable<string> EvaluateFloatErrors(IParameterFloatModel parameter, object value)
        {
            // NaN is rejected up front because casting it to decimal in EvaluateResolution would
            // throw OverflowException. The checks are independent, so one value can yield several
            // messages. For example, 12.3 with Max 10 and Resolution 0.5 gives the Max message
            // and, since 12.3/0.5 is 24.6, the resolution message too.
            if (value is double castedValue && !double.IsNaN(castedValue))
            {
                if (castedValue > parameter.Max)
                {
                    yield return SafeString.Format(Resources.Resources.ParameterMaxValueIs, parameter.Max);
                }

                if (castedValue < parameter.Min)
                {
                    yield return SafeString.Format(Resources.Resources.ParameterMinValueIs, parameter.Min);
                }

                if (!EvaluateResolution(castedValue, parameter.Resolution))
                {
                    yield return SafeString.Format(Resources.Resources.ParameterAllowedResolution, parameter.Resolution);
                }

                if (castedValue.GetDecimalDigits() > parameter.DecimalDigits)
                {
                    yield return SafeString.Format(Resources.Resources.ParameterAllowedDecimalDigits, parameter.DecimalDigits);
                }
            }
            else
            {
                yield return Resources.Resources.ParameterValueIsNotValid;
            }
        }

        private IEnumerable<string> EvaluateIntErrors(IParameterIntModel parameter, object value)
        {
            // Messages come in the order Max, Min, resolution. A model whose Min exceeds its Max
            // yields both bound messages for any value lying between the two.
            if (value is int castedValue)
            {
                if (castedValue > parameter.Max)
                {
                    yield return SafeString.Format(Resources.Resources.ParameterMaxValueIs, parameter.Max);
                }

                if (castedValue < parameter.Min)
                {
                    yield return SafeString.Format(Resources.Resources.ParameterMinValueIs, parameter.Min);
                }

                if (!EvaluateResolution(castedValue, parameter.Resolution))
                {
                    yield return SafeString.Format(Resources.Resources.ParameterAllowedResolution, parameter.Resolution);
                }
            }
            else
            {
                yield return Resources.Resources.ParameterValueIsNotValid;
            }
        }

        private IEnumerable<string> EvaluateStringErrors(IParameterStringModel genericParameter, object value)
        {
            // A pattern mismatch and an oversized encoding give different messages, and both
            // appear when both checks fail.
            if (value is string castedValue)
            {
                if (!EvaluateStringExpression(castedValue, genericParameter.ValidityExpression))
                {
                    yield return Resources.Resources.ParameterValueIsNotValid;
                }

                if (!EvaluateStringEncodingLength(castedValue, genericParameter.Encoding, genericParameter.ByteLength))
                {
                    yield return Resources.Resources.ParameterExpressionIsToLong;
                }
            }
            else
            {
                yield return Resources.Resources.ParameterValueIsNotValid;
            }
        }

        private IEnumerable<string> EvaluateUIntErrors(IParameterUIntModel parameter, object value)
        {
            // Same checks and message order as EvaluateIntErrors; a boxed int of any sign is
            // rejected as not valid.
            if (value is uint castedValue)
            {
                if (castedValue > parameter.Max)
                {
                    yield return SafeString.Format(Resources.Resources.ParameterMaxValueIs, parameter.Max);
                }

                if (castedValue < parameter.Min)
                {
                    yield return SafeString.Format(Resources.Resources.ParameterMinValueIs, parameter.Min);
                }

                if (!EvaluateResolution(castedValue, parameter.Resolution))
                {
                    yield return SafeString.Format(Resources.Resources.ParameterAllowedResolution, parameter.Resolution);
                }
            }
            else
            {
                yield return Resources.Resources.ParameterValueIsNotValid;
            }
        }

        private bool EvaluateStringExpression(string value, string expression)
        {
            // A null expression accepts any string. Regex.IsMatch finds a match anywhere in the
            // value, so the pattern [0-9] accepts "a1b" unless it is anchored with ^ and $.
            return expression == null || Regex.IsMatch(value, expression);
        }

        private bool EvaluateStringEncodingLength(string value, EncodingTypeEnum encoding, int byteLength)
        {
            byte[] byteValue;
            // Each branch normalizes to Form KC before encoding, so composed and decomposed forms
            // of the same text count alike. GetBytes adds no byte-order mark, and the limit is in
            // bytes, not characters.
            switch (encoding)
            {
                case EncodingTypeEnum.Utf8:
                    // UTF-8 uses one to four bytes per character. The normalized é takes 2 bytes,
                    // so it fails a ByteLength of 1.
                    byteValue = Encoding.UTF8.GetBytes(value.Normalize(NormalizationForm.FormKC));

                    if (byteValue.Length > byteLength)
                        return false;
                    break;

                case EncodingTypeEnum.Utf7:
                    byteValue = Encoding.UTF7.GetBytes(value.Normalize(NormalizationForm.FormKC));

                    if (byteValue.Length > byteLength)
                        return false;
                    break;

                case EncodingTypeEnum.Utf32:
                    // UTF-32 takes four bytes per code point, so "abc" needs 12 bytes.
                    byteValue = Encoding.UTF32.GetBytes(value.Normalize(NormalizationForm.FormKC));

                    if (byteValue.Length > byteLength)
                        return false;
                    break;
                case EncodingTypeEnum.Unicode:
                    // Encoding.Unicode is little-endian UTF-16: two bytes per character and four
                    // for a surrogate pair, so "abc" needs 6 bytes.
                    byteValue = Encoding.Unicode.GetBytes(value.Normalize(NormalizationForm.FormKC));

                    if (byteValue.Length > byteLength)
                        return false;
                    break;
                case EncodingTypeEnum.Ascii:
                    // ASCII gives one byte per ASCII character. Non-ASCII text is replaced rather
                    // than rejected, so this branch fails only on length.
                    byteValue = Encoding.ASCII.GetBytes(value.Normalize(NormalizationForm.FormKC));

                    if (byteValue.Length > byteLength)
                        return false;
                    break;
                default:
                    // Encoding values with no case pass only when they equal the enum's default
                    // value; every other unlisted value fails.
                    return encoding == default(EncodingTypeEnum);
            }

            return true;
        }

        private bool EvaluateResolution(int value, int resolution)
        {
            // Resolution 0 turns the check off and avoids dividing by zero. Otherwise the quotient
            // must satisfy IsWholeNumber; for example, 25 with resolution 5 gives 5.
            return resolution == 0 || ((decimal) value / (decimal) resolution).IsWholeNumber();
        }

        private bool EvaluateResolution(double value, double resolution)
        {
            // Both doubles are cast to decimal before dividing. The cast keeps at most 15
            // significant digits, so 0.3 and 0.1 become exactly 0.3 and 0.1 and the quotient is 3,
            // whereas double division gives 2.9999999999999996.
            return resolution == 0 || ((decimal) value / (decimal) resolution).IsWholeNumber();
        }

        private bool EvaluateResolution(uint value, uint resolution)
        {
            // Unsigned variant; the decimal cast keeps every uint value exact.
            return resolution == 0 || ((decimal) value / (decimal) resolution).IsWholeNumber();
        }
    }
}
