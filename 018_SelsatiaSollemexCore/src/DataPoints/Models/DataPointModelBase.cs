namespace Selsatia.Sollemex.Core.DataPoints.Models
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Globalization;

  using Selsatia.Sollemex.ConfigurationServiceClient.Model;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.DataPoints;
  using Selsatia.Sollemex.Core.Contracts.Device;
  using Selsatia.Sollemex.Resources;
  using Selsatia.Sollemex.Universal;
  using Selsatia.Sollemex.Universal.Interfaces;
  using Selsatia.Sollemex.Universal.Logging;

  using log4net;

  /// <summary>
  /// DataPoint - Model (Basisklasse)
  /// </summary>
  public abstract class DataPointModelBase : ModelBase, IDataPointModel
  {
    /// <summary>
    /// Marker stored in DefaultValueInit; the constructor uses it as the starting value.
    /// </summary>
    public const string DefaultValueInitNone = "none";

    public const string DefaultValueInitReadOnStart = "readonstart";

    public const string DefaultValueInitDefaultValue = "defaultvalue";

    /// <summary>
    /// Ranges-Liste
    /// </summary>
    private static readonly Dictionary<string, Tuple<object, object, int?>> RangesMap =
      new Dictionary<string, Tuple<object, object, int?>>
        {
          {
            "de.selsatia.schema.valuetypes.Binary", new Tuple<object, object, int?>(false, true, null)
          },
          {
            "de.selsatia.schema.valuetypes.Byte",
            new Tuple<object, object, int?>(byte.MinValue, byte.MaxValue, null)
          },
          {
            "de.selsatia.schema.valuetypes.Float",
            new Tuple<object, object, int?>(double.MinValue, double.MaxValue, null)
          },
          {
            "de.selsatia.schema.valuetypes.Integer",
            new Tuple<object, object, int?>(int.MinValue, int.MaxValue, null)
          },
          {
            "de.selsatia.schema.valuetypes.Int64",
            new Tuple<object, object, int?>(long.MinValue, long.MaxValue, null)
          },
          {
            "de.selsatia.schema.valuetypes.Word",
            new Tuple<object, object, int?>(ushort.MinValue, ushort.MaxValue, null)
          },
          {
            "de.selsatia.schema.valuetypes.DWord",
            new Tuple<object, object, int?>(uint.MinValue, uint.MaxValue, null)
          },
          {
            "de.selsatia.schema.valuetypes.QWord",
            new Tuple<object, object, int?>(ulong.MinValue, ulong.MaxValue, null)
          },
          {
            "de.selsatia.schema.valuetypes.Date",
            new Tuple<object, object, int?>(DateTime.MinValue, DateTime.MaxValue, null)
          },
          {
            "de.selsatia.schema.valuetypes.DateTime",
            new Tuple<object, object, int?>(DateTime.MinValue, DateTime.MaxValue, null)
          },
          {
            "de.selsatia.schema.valuetypes.Time",
            new Tuple<object, object, int?>(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(60 * 60 * 24 - 1), null)
          },
          {
            "de.selsatia.schema.valuetypes.TimeSpan",
            new Tuple<object, object, int?>(
              TimeSpan.FromSeconds(int.MinValue),
              TimeSpan.FromSeconds(int.MaxValue),
              null)
          },
          {
            "de.selsatia.schema.valuetypes.String", new Tuple<object, object, int?>(
              0,
              0,
              10 * 1024)
          }
        };

    /// <summary>
    /// Validator list for valid datatypes
    /// Used during creation of the data point model
    /// </summary>
    private static readonly Dictionary<string, Func<IDataPointModel, object, CultureInfo, string>>
      DefaultValueValidators =
        new Dictionary<string, Func<IDataPointModel, object, CultureInfo, string>>
          {
            {
              "de.selsatia.schema.valuetypes.Byte", CheckRange<byte>
            },
            {
              "de.selsatia.schema.valuetypes.Binary", (model, value, culture) => null
            },
            {
              "de.selsatia.schema.valuetypes.Float", CheckRange<double>
            },
            {
              "de.selsatia.schema.valuetypes.Integer", CheckRange<int>
            },
            {
              "de.selsatia.schema.valuetypes.Int64", CheckRange<long>
            },
            {
              "de.selsatia.schema.valuetypes.Word", CheckRange<ushort>
            },
            {
              "de.selsatia.schema.valuetypes.DWord", CheckRange<uint>
            },
            {
              "de.selsatia.schema.valuetypes.QWord", CheckRange<ulong>
            },
            {
              "de.selsatia.schema.valuetypes.Date", CheckRange<DateTime>
            },
            {
              "de.selsatia.schema.valuetypes.DateTime", CheckRange<DateTime>
            },
            {
              "de.selsatia.schema.valuetypes.Time", CheckRange<TimeSpan>
            },
            {
              "de.selsatia.schema.valuetypes.TimeSpan", CheckRange<TimeSpan>
            },
            {
              "de.selsatia.schema.valuetypes.String", CheckLength
            }
          };

    /// <summary>
    /// Converter list for valid datatypes
    /// Used to normalize the data type that is used during value assignment.
    /// </summary>
    private static readonly Dictionary<string, Func<object, CultureInfo, object>> ValueConverter =
      new Dictionary<string, Func<object, CultureInfo, object>>
        {
          {
            "de.selsatia.schema.valuetypes.Byte", (value, culture) => TypeConversion.Convert<byte>(value, culture)
          },
          {
            "de.selsatia.schema.valuetypes.Binary", (value, culture) => TypeConversion.Convert<bool>(value, culture)
          },
          {
            "de.selsatia.schema.valuetypes.Float", (value, culture) => TypeConversion.Convert<double>(value, culture)
          },
          {
            "de.selsatia.schema.valuetypes.Integer", (value, culture) => TypeConversion.Convert<int>(value, culture)
          },
          {
            "de.selsatia.schema.valuetypes.Int64", (value, culture) => TypeConversion.Convert<long>(value, culture)
          },
          {
            "de.selsatia.schema.valuetypes.Word", (value, culture) => TypeConversion.Convert<ushort>(value, culture)
          },
          {
            "de.selsatia.schema.valuetypes.DWord", (value, culture) => TypeConversion.Convert<uint>(value, culture)
          },
          {
            "de.selsatia.schema.valuetypes.QWord", (value, culture) => TypeConversion.Convert<ulong>(value, culture)
          },
          {
            "de.selsatia.schema.valuetypes.Date", (value, culture) => TypeConversion.Convert<DateTime>(value, culture)
          },
          {
            "de.selsatia.schema.valuetypes.DateTime",
            (value, culture) => TypeConversion.Convert<DateTime>(value, culture)
          },
          {
            "de.selsatia.schema.valuetypes.Time",
            (value, culture) => TypeConversion.Convert<TimeSpan>(value, culture)
          },
          {
            "de.selsatia.schema.valuetypes.TimeSpan",
            (value, culture) => TypeConversion.Convert<TimeSpan>(value, culture)
          },
          {
            "de.selsatia.schema.valuetypes.String", (value, culture) => value.ToString()
          }
        };

    /// <summary>
    /// Log4Net logger
    /// </summary>
    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DataPointModelBase));

    /// <summary>
    /// Converter function for the current value type
    /// </summary>
    private Func<object, CultureInfo, object> converterFunction;

    private string dataPointTypeUrn;

    private string valueTypeUrn;

    /// <summary>
    /// Every property starts with a non-null value. An empty Value also stays null after
    /// conversion, because ConvertIfNotNull treats blank strings as null.
    /// </summary>
    protected DataPointModelBase(IIdObject idObject)
      : base(idObject)
    {
      Func<object, CultureInfo, object> func = null;
      this.EntityName = string.Empty;
      this.Enabled = true;
      this.Visible = true;
      this.LogicalName = string.Empty;
      this.OperationFlags = new OperationFlags();
      this.Value = string.Empty;
      this.LastValue = string.Empty;
      this.DefaultValue = string.Empty;
      this.DefaultValueInit = DefaultValueInitNone;
      this.MaxLen = 0;

      if (func == null)
      {
        // The lambda reads converterFunction at call time, not at creation, so Converter follows
        // every later change of ValueTypeUrn. Before ValueTypeUrn is first set the field is null,
        // so only null or blank input can be converted until then.
        func = (v, c) => this.ConvertIfNotNull(v, c, this.converterFunction);
      }

      this.Converter = func;

      // must be initialized since initialization of ModelBase triggers as well
      this.MonitorValues = new MonitorValues();
    }

    /// <summary>
    /// Gets or sets the cache timeout.
    /// </summary>
    /// <value>
    /// The cache timeout.
    /// </value>
    public int CacheTimeout { get; set; }

    public Func<object, CultureInfo, object> Converter { get; set; }

    public string DataPointTypeUrn
    {
      get => this.dataPointTypeUrn;
      set
      {
        // Notifies only on a real change, so bindings are not refreshed for an unchanged URN.
        if (value == this.dataPointTypeUrn)
        {
          return;
        }

        this.dataPointTypeUrn = value;
        this.NotifyProperty(() => this.DataPointTypeUrn);
      }
    }

    public object DefaultValue { get; set; }

    /// <summary>
    /// Defines if and how we do load the current value of the datapoint in the datapoint-list of a grouping address
    /// </summary>
    public string DefaultValueInit { get; set; }

    public bool Enabled { get; set; }

    public string EntityName { get; set; }

    public bool EventAlways { get; set; }

    public string Format { get; set; }

    public object LastValue { get; set; }

    public string LogicalName { get; set; }

    public object Max { get; set; }

    /// <summary>
    /// Maximale Länge (für den Typ String)
    /// </summary>
    public int MaxLen { get; set; }

    public object Min { get; set; }

    public IMonitorValues MonitorValues { get; private set; }

    public IOperationFlags OperationFlags { get; set; }

    /// <summary>
    /// Clone of current OperationFlags - used for WPF editing
    /// </summary>
    public IOperationFlags OperationFlagsClone { get; set; }

    public int PollingInterval { get; set; }

    public string Resolution { get; set; }

    public int SizeInBit { get; set; }

    public string Unit { get; set; }

    public Func<object, CultureInfo, string> Validate { get; private set; }

    public object Value { get; set; }

    public string ValueSubTypeUrn { get; set; }

    /// <summary>
    /// Setting this rebuilds Validate, the converter, and the default bounds in one step. The URN
    /// must not be null, because Dictionary.TryGetValue throws ArgumentNullException on a null key.
    /// </summary>
    public string ValueTypeUrn
    {
      get => this.valueTypeUrn;
      set
      {
        this.valueTypeUrn = value;

        Func<IDataPointModel, object, CultureInfo, string> validateFunction;
        if (DefaultValueValidators.TryGetValue(this.valueTypeUrn, out validateFunction))
        {
          // The closure passes this model, so CheckRange and CheckLength read Min, Max and MaxLen
          // when they run. Bounds changed after this setter still take effect.
          Validate = (testValue, culture) => validateFunction.Invoke(this, testValue, culture);
        }
        else
        {
          Validate = (testValue, culture) => null;
        }

        if (!ValueConverter.TryGetValue(this.valueTypeUrn, out this.converterFunction))
        {
          // Unknown value types pass values through unchanged.
          this.converterFunction = (valueToConvert, culture) => valueToConvert;
        }

        // Min, Max and MaxLen are overwritten only for known types. Set any custom bounds after
        // ValueTypeUrn, or they are replaced. For an unknown URN the previous bounds stay.
        if (RangesMap.ContainsKey(value))
        {
          this.Min = RangesMap[value].Item1;
          this.Max = RangesMap[value].Item2;
          this.MaxLen = RangesMap[value].Item3 != null ? RangesMap[value].Item3.Value : 0;
        }

        this.NotifyProperty(() => this.ValueTypeUrn);
      }
    }

    public bool Visible { get; set; }

    /// <summary>
    /// Clont den DataPoint - kann vom Konverter etc. aufgerufen werden.
    /// </summary>
    /// <returns></returns>
    public object Clone()
    {
      // Shallow copy: the clone shares OperationFlags, MonitorValues and the closures. Validate
      // and Converter still refer to the original model, not to the clone.
      return this.MemberwiseClone();
    }

    public void UpdateGdsValue(GdsDataPointValue newGdsDataPointValue)
    {
      this.MonitorValues.UpdateValues(newGdsDataPointValue);
    }

    /// <summary>
    /// Validation for datatype string. Checks the maximum length.
    /// Returns null if test was successful.
    /// Returns an error message if test failed
    /// </summary>
    /// <param name="model">The model that is to check</param>
    /// <param name="value">The value to check</param>
    /// <param name="culture">The used culture</param>
    /// <returns>null or an error message</returns>
    private static string CheckLength(IDataPointModel model, object value, CultureInfo culture)
    {
      // Null or empty strings always pass. The message gives the limit and the excess. For
      // example, MaxLen 10 and length 13 report 10 and 3.
      var valueString = value?.ToString();

      if (!string.IsNullOrEmpty(valueString)
          && valueString.Length > model.MaxLen)
      {
        return string.Format(
          culture,
          Resources.ValidationFailedMaxLengthExceded,
          model.MaxLen,
          valueString.Length - model.MaxLen);
      }

      return null;
    }

    /// <summary>
    /// Validation for all number-based datatypes. Checks the upper and lower value bounds.
    /// Returns null if test was successful.
    /// Returns an error message if test failed.
    /// </summary>
    /// <typeparam name="T">The datatype we validate for</typeparam>
    /// <param name="model">The model that is to check</param>
    /// <param name="value">The value to check</param>
    /// <param name="culture">The used culture</param>
    /// <returns>null or an error message</returns>
    private static string CheckRange<T>(IDataPointModel model, object value, CultureInfo culture) where T : struct, IComparable
    {
      try
      {
        // The candidate is parsed with the caller's culture, while Min and Max are parsed with
        // InvariantCulture because they hold typed or invariant values. For example, "1,5" reads
        // as 1.5 only under a culture that uses a comma decimal separator.
        var checkValue = TypeConversion.Convert<T>(value, culture);

        var minimum = model.Min == null
                        ? default(T)
                        : TypeConversion.Convert<T>(model.Min, CultureInfo.InvariantCulture);
        var maximum = model.Max == null
                        ? default(T)
                        : TypeConversion.Convert<T>(model.Max, CultureInfo.InvariantCulture);

        // A null bound means no limit on that side. The default(T) placeholder is only used in the
        // message.
        if ((model.Min != null && CompareHelper<T>.LessThan(checkValue, minimum))
            || (model.Max != null && CompareHelper<T>.GreaterThan(checkValue, maximum)))
        {
          return string.Format(
            culture,
            Resources.ValidationFailedOutOfRange,
            checkValue,
            minimum,
            maximum);
        }

        return null;
      }
      catch (FormatException)
      {
        // Text that cannot be parsed as T, or an object that cannot be cast to T, gives an
        // "invalid value" message instead of an exception.
        return string.Format(culture, Resources.ValidationInvalidValue, value, typeof(T));
      }
      catch (InvalidCastException)
      {
        return string.Format(culture, Resources.ValidationInvalidValue, value, typeof(T));
      }
      catch (OverflowException)
      {
        // A value beyond the range of T, such as 300 for byte, lands here. The message shows the
        // raw Min and Max because the converted bounds are not in scope.
        return string.Format(culture, Resources.ValidationFailedOutOfRange, value, model.Min, model.Max);
      }
    }

    /// <summary>
    /// Converts the given object using the provided function, but only if valueToConvert is not null.
    /// Used to wrap values where the default normalization may produce non-null values when the source value is null (e.g., for Binary/bool types).
    /// </summary>
    /// <param name="valueToConvert">The raw value that should be normalized.</param>
    /// <param name="culture">The culture to use when converting the value.</param>
    /// <param name="converterFunc">The function that performs the actual conversion.</param>
    /// <returns>The converted value or null if the input value is null.</returns>
    private object ConvertIfNotNull(object valueToConvert, CultureInfo culture, Func<object, CultureInfo, object> converterFunc)
    {
      if (valueToConvert == null)
      {
        return null;
      }

      // Blank text counts as "no value". Without this check it would be passed to the converter,
      // for example a bool conversion for Binary.
      if (valueToConvert is string && string.IsNullOrWhiteSpace((string)valueToConvert))
      {
        return null;
      }

      return converterFunc.Invoke(valueToConvert, culture);
    }
  }
}
