/*
 * Describes one data point's settings as a property model, and checks and converts its values
 * according to a value type URN. Three static tables are keyed by the same URN strings and give,
 * for each known type, a validator, a default Min/Max/MaxLen range and a converter. Assigning
 * ValueTypeUrn looks the URN up in all three tables and installs the results on the instance.
 * Validate and Converter then pass the work to CheckRange, CheckLength or ConvertIfNotNull, which
 * read Min, Max and MaxLen each time they are called, so later edits to those bounds take effect.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
    /// <summary>
    /// Element type of ListenerGroupAddressCollection: one 16-bit address, kept in the base Get/Set
    /// property store like the model's own properties.
    /// </summary>
    public class GroupAddress : DeferredModelEventsBase
    {
        public ushort Value
        {
            get => Get<ushort>();
            set => Set(value);
        }
        public GroupAddress() : base(){ }
    }

    public abstract class DataPointModelBase : EntityModelBase, IDataPointModel, IDataPointInfo, IDeferredPropertyEventing
    {
        /// <summary>
        /// Validator per value type URN; each one receives the model so it can read the current
        /// Min, Max or MaxLen. A null result means valid and a string is the failure message, so
        /// Binary accepts every value.
        /// </summary>
        private static readonly Dictionary<string, Func<IDataPointModel, object, CultureInfo, string>> DefaultValueValidators =
            new Dictionary<string, Func<IDataPointModel, object, CultureInfo, string>>
            {
                { "de.selsatia.schema.valuetypes.Byte", CheckRange<byte> },
                { "de.selsatia.schema.valuetypes.Binary", (model, value, culture) => null},
                { "de.selsatia.schema.valuetypes.Float", CheckRange<double> },
                { "de.selsatia.schema.valuetypes.Integer", CheckRange<int> },
                { "de.selsatia.schema.valuetypes.Int64", CheckRange<long> },
                { "de.selsatia.schema.valuetypes.Word", CheckRange<ushort> },
                { "de.selsatia.schema.valuetypes.DWord", CheckRange<uint> },
                { "de.selsatia.schema.valuetypes.QWord", CheckRange<ulong> },
                { "de.selsatia.schema.valuetypes.Date", CheckRange<DateTime> },
                { "de.selsatia.schema.valuetypes.DateTime", CheckRange<DateTime> },
                { "de.selsatia.schema.valuetypes.Time", CheckRange<TimeSpan> },
                { "de.selsatia.schema.valuetypes.TimeSpan", CheckRange<TimeSpan> },
                { "de.selsatia.schema.valuetypes.String", CheckLength },
            };

        /// <summary>
        /// Bounds copied into Min, Max and MaxLen when ValueTypeUrn is set: Item1 and Item2 are the
        /// lower and upper values, Item3 a length limit. Time ends at 86399 seconds, one second
        /// short of a day (23:59:59). TimeSpan runs from int.MinValue to int.MaxValue seconds.
        /// String is limited only by the 10240 length, because CheckLength never reads Min or Max.
        /// </summary>
        private static readonly Dictionary<string, Tuple<object, object, int?>> RangesMap =
            new Dictionary<string, Tuple<object, object, int?>>
            {
                { "de.selsatia.schema.valuetypes.Binary", new Tuple<object, object, int?>(false, true, null) },
                { "de.selsatia.schema.valuetypes.Byte", new Tuple<object, object, int?>(byte.MinValue, byte.MaxValue, null) },
                { "de.selsatia.schema.valuetypes.Float", new Tuple<object, object, int?>(double.MinValue, double.MaxValue, null) },
                { "de.selsatia.schema.valuetypes.Integer", new Tuple<object, object, int?>(int.MinValue, int.MaxValue, null) },
                { "de.selsatia.schema.valuetypes.Int64", new Tuple<object, object, int?>(long.MinValue, long.MaxValue, null) },
                { "de.selsatia.schema.valuetypes.Word", new Tuple<object, object, int?>(ushort.MinValue, ushort.MaxValue, null) },
                { "de.selsatia.schema.valuetypes.DWord", new Tuple<object, object, int?>(uint.MinValue, uint.MaxValue, null) },
                { "de.selsatia.schema.valuetypes.QWord", new Tuple<object, object, int?>(ulong.MinValue, ulong.MaxValue, null) },
                { "de.selsatia.schema.valuetypes.Date", new Tuple<object, object, int?>(DateTime.MinValue, DateTime.MaxValue, null) },
                { "de.selsatia.schema.valuetypes.DateTime", new Tuple<object, object, int?>(DateTime.MinValue, DateTime.MaxValue, null) },
                { "de.selsatia.schema.valuetypes.Time", new Tuple<object, object, int?>(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(86399), null) },
                { "de.selsatia.schema.valuetypes.TimeSpan", new Tuple<object, object, int?>(TimeSpan.FromSeconds(int.MinValue), TimeSpan.FromSeconds(int.MaxValue), null) },
                { "de.selsatia.schema.valuetypes.String", new Tuple<object, object, int?>(0, 0, 10240) },
            };

        /// <summary>
        /// Converter per value type URN, producing the same CLR types the validators check; Binary
        /// converts to bool and String uses ToString.
        /// </summary>
        private static readonly Dictionary<string, Func<object, CultureInfo, object>> ValueConverter =
            new Dictionary<string, Func<object, CultureInfo, object>>
            {
                { "de.selsatia.schema.valuetypes.Byte", (value, culture) => value.Convert<byte>(culture) },
                { "de.selsatia.schema.valuetypes.Binary", (value, culture) => value.Convert<bool>(culture) },
                { "de.selsatia.schema.valuetypes.Float", (value, culture) => value.Convert<double>(culture) },
                { "de.selsatia.schema.valuetypes.Integer", (value, culture) => value.Convert<int>(culture) },
                { "de.selsatia.schema.valuetypes.Int64", (value, culture) => value.Convert<long>(culture) },
                { "de.selsatia.schema.valuetypes.Word", (value, culture) => value.Convert<ushort>(culture) },
                { "de.selsatia.schema.valuetypes.DWord", (value, culture) => value.Convert<uint>(culture) },
                { "de.selsatia.schema.valuetypes.QWord", (value, culture) => value.Convert<ulong>(culture) },
                { "de.selsatia.schema.valuetypes.Date", (value, culture) => value.Convert<DateTime>(culture) },
                { "de.selsatia.schema.valuetypes.DateTime", (value, culture) => value.Convert<DateTime>(culture) },
                { "de.selsatia.schema.valuetypes.Time", (value, culture) => value.Convert<TimeSpan>(culture) },
                { "de.selsatia.schema.valuetypes.TimeSpan", (value, culture) => value.Convert<TimeSpan>(culture) },
                { "de.selsatia.schema.valuetypes.String", (value, culture) => value.ToString() }
            };

        /// <summary>
        /// Null until ValueTypeUrn is first set; the Converter lambda reads this field on every
        /// call, so reassigning the URN changes conversion without replacing Converter.
        /// </summary>
        private Func<object, CultureInfo, object> converterFunction;

        protected DataPointModelBase(IIdObject idObject) : base(idObject)
        {
            // Starting state: empty strings for names and values, DefaultValueInit of none and
            // MaxLen 0; Min, Max, Validate and the converter field are not assigned until
            // ValueTypeUrn is set.
            EntityName = String.Empty;
            Enabled = true;
            Visible = true;
            LogicalName = string.Empty;
            OperationFlags = new OperationFlags();
            Value = string.Empty;
            LastValue = string.Empty;
            DefaultValue = string.Empty;
            DefaultValueInit = DataPointModelConstants.DefaultValueInitNone;
            MaxLen = 0;
            // The lambda reads converterFunction through this at call time, so ConvertIfNotNull
            // always gets the converter installed by the latest ValueTypeUrn.
            Converter = (value, culture) => ConvertIfNotNull(value, culture, converterFunction);
            MonitorValues = new MonitorValues();
            ForeignUrnAssociationCollection = new QualifiedName[0];
            ListenerGroupAddressCollection = new DeferredEventingObservableCollection<GroupAddress>();
        }

        public int CacheTimeout { get => Get<int>(); set => Set(value); }
        public Func<object, CultureInfo, object> Converter { get; set; }
        public string Urn { get => Get<string>(); set => Set(value); }
        public object DefaultValue { get => Get<object>(); set => Set(value); }
        public string DefaultValueInit { get => Get<string>(); set => Set(value); }
        public bool Enabled { get => Get<bool>(); set => Set(value); }
        public bool EventAlways { get => Get<bool>(); set => Set(value); }
        public string Format { get => Get<string>(); set => Set(value); }
        public object LastValue { get => Get<object>(); set => Set(value); }
        public object Max { get => Get<object>(); set => Set(value); }
        public int MaxLen { get => Get<int>(); set => Set(value); }
        public object Min { get => Get<object>(); set => Set(value); }
        /// <summary>
        /// Plain auto-property outside the Get/Set store, so UpdateGdsValue raises its change
        /// notification itself.
        /// </summary>
        public IMonitorValues MonitorValues { get; private set; }
        public IOperationFlags OperationFlags { get => Get<IOperationFlags>(); set => Set(value); }
        public int PollingInterval { get => Get<int>(); set => Set(value); }
        public bool SaveValue { get => Get<bool>(); set => Set(value); }
        public string Resolution { get => Get<string>(); set => Set(value); }
        public int SizeInBit { get => Get<int>(); set => Set(value); }
        public string Unit { get => Get<string>(); set => Set(value); }
        public Func<object, CultureInfo, string> Validate { get; private set; }
        public object Value { get => Get<object>(); set => Set(value); }
        public string ValueSubtypeUrn { get => Get<string>(); set => Set(value); }
        public string ValueTypeUrn
        {
            get => Get<string>();
            set
            {
                Set(value);
                // A known URN is wrapped so the static validator receives this model and its
                // current bounds; an unknown URN yields a validator that accepts everything. A
                // null URN makes the dictionary lookup throw ArgumentNullException.
                Validate = DefaultValueValidators.TryGetValue(ValueTypeUrn, out var validateFunction)
                    ? (testValue, culture) => validateFunction.Invoke(this, testValue, culture)
                    : (Func<object, CultureInfo, string>)((testValue, culture) => null);

                // Unknown URNs get an identity converter, so values pass through unchanged.
                if (!ValueConverter.TryGetValue(ValueTypeUrn, out converterFunction))
                {
                    converterFunction = (valueToConvert, culture) => valueToConvert;
                }

                // Only known URNs reset the bounds, and they overwrite any Min, Max or MaxLen set
                // earlier; for example Word sets Min 0, Max 65535 and MaxLen 0. An unknown URN
                // keeps the previous bounds.
                if (RangesMap.ContainsKey(value))
                {
                    Min = RangesMap[value].Item1;
                    Max = RangesMap[value].Item2;
                    MaxLen = RangesMap[value].Item3.HasValue ? RangesMap[value].Item3.Value : 0;
                }
            }
        }


        public bool Visible { get => Get<bool>(); set => Set(value); }
        public string LogicalName { get => Get<string>(); set => Set(value); }
        public string DataTypeKnxString { get => Get<string>(); set => Set(value); }
        public ushort ReadGroupAddress { get => Get<ushort>(); set => Set(value); }
        public ushort WriteGroupAddress { get => Get<ushort>(); set => Set(value); }
        public IDeferredEventingObservableCollection<GroupAddress> ListenerGroupAddressCollection { get; }
        public string DataTypeKnx { get => Get<string>(); set => Set(value); }

        public string AddressingSchemePrefix => "urn:gds:dp";
        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AddressingSchemePreSeparatorGroup.DataPoint;
        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; }
        public void SetForeignUrn(string urn) { }

        /// <summary>
        /// Applies the GDS event to the existing MonitorValues instance, then raises the change by
        /// hand because the property keeps the same reference and does not go through Set.
        /// </summary>
        public void UpdateGdsValue(IGdsEventForValueChanged newGdsDataPointValue)
        {
            MonitorValues.UpdateValues(newGdsDataPointValue);
            OnPropertyChanged(nameof(MonitorValues));
        }

        /// <summary>
        /// Null and empty strings always pass; otherwise the text must not be longer than MaxLen.
        /// The message carries the limit and the excess: 10245 characters against 10240 report 5.
        /// With MaxLen 0, every non-empty value fails.
        /// </summary>
        private static string CheckLength(IDataPointModel model, object value, CultureInfo culture)
        {
            var strVal = value == null ? null : value.ToString();

            if (!string.IsNullOrEmpty(strVal) && strVal.Length > model.MaxLen)
            {
                return string.Format(culture, Resources.Resources.ValidationFailedMaxLengthExceded, model.MaxLen, strVal.Length - model.MaxLen);
            }
            return null;
        }

        /// <summary>
        /// The test value is converted with the caller's culture, but Min and Max are converted
        /// with the invariant culture. Example: with Min 10 and Max 20, a value that converts to 25
        /// fails the upper test and reports 25, 10 and 20.
        /// </summary>
        private static string CheckRange<T>(IDataPointModel model, object value, CultureInfo culture) where T : struct, IComparable
        {
            try
            {
                var obj = value.Convert<T>(culture);
                var min = model.Min == null ? default(T) : model.Min.Convert<T>(CultureInfo.InvariantCulture);
                var max = model.Max == null ? default(T) : model.Max.Convert<T>(CultureInfo.InvariantCulture);

                // && binds before ||, so each side tests its bound only when that bound is
                // non-null, never against default(T).
                if (model.Min != null && CompareHelper<T>.LessThan(obj, min) || model.Max != null && CompareHelper<T>.GreaterThan(obj, max))
                {
                    return string.Format(culture, Resources.Resources.ValidationFailedOutOfRange, obj, min, max);
                }
            }
            catch (FormatException)
            {
                // Format and cast failures report the value and the target type instead of a
                // range.
                return string.Format(culture, Resources.Resources.ValidationInvalidValue, value, typeof(T));
            }
            catch (InvalidCastException)
            {
                return string.Format(culture, Resources.Resources.ValidationInvalidValue, value, typeof(T));
            }
            catch (OverflowException)
            {
                // Overflow reports the raw Min and Max objects, not the converted bounds used
                // above.
                return string.Format(culture, Resources.Resources.ValidationFailedOutOfRange, value, model.Min, model.Max);
            }
            return null;
        }
        /// <summary>
        /// Null strings and strings that are empty or only whitespace return null before any
        /// converter runs, so converters only ever receive non-blank input.
        /// </summary>
        private object ConvertIfNotNull(object valueToConvert, CultureInfo culture, Func<object, CultureInfo, object> converterFunc)
        {
            if (valueToConvert == null)
            {
                return null;
            }
            if (valueToConvert is string valueString && string.IsNullOrWhiteSpace(valueString))
            {
                return null;
            }
            return converterFunc.Invoke(valueToConvert, culture);
        }
    }

    /// <summary>
    /// Allowed DefaultValueInit values; the constructor starts with DefaultValueInitNone.
    /// </summary>
    public class DataPointModelConstants
    {
        public const string DefaultValueInitDefaultValue ="defaultvalue";
        public const string DefaultValueInitNone = "none";
        public const string DefaultValueInitReadOnStart = "readonstart";
    }
}
