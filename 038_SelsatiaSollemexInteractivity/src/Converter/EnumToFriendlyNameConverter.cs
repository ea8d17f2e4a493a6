/*
 * Turns enum values, or sequences of them, into friendly text read from description attributes,
 * and turns such text back into enum values of the target type. Each direction first tries
 * LocalizableDescriptionAttribute and only when that yields null tries DescriptionAttribute. The
 * attribute reading itself is done by EnumAttributeReceiver.
 */
using Selsatia.Sollemex.Universal.Attributes;
using Selsatia.Sollemex.Universal.Interfaces;
using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Selsatia.Sollemex.Universal.Logging;


namespace Selsatia.Sollemex.Interactivity.Converter
{
  [ValueConversion(typeof(Enum), typeof(string))]
  public class EnumToFriendlyNameConverter : IValueConverter
  {
    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof (EnumToFriendlyNameConverter));
    private readonly EnumAttributeReceiver enumAttributeReceiver = new EnumAttributeReceiver();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return this.ConvertTo<LocalizableDescriptionAttribute>(value) ?? this.ConvertTo<DescriptionAttribute>(value);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return this.ConvertBackFrom<LocalizableDescriptionAttribute>(value, targetType) ?? this.ConvertBackFrom<DescriptionAttribute>(value, targetType);
    }

    private object ConvertTo<T>(object value)
      where T : IDescriptionAttribute
    {
      var list = value as IEnumerable;
      if (list != null)
      {
        var values = enumAttributeReceiver.ReceiveAttributesValues<T>(list).ToList();
        // An empty result becomes null so that the ?? in Convert moves on to the other attribute
        // type; a non-empty list is returned as a List.
        if (!values.Any())
        {
          return null;
        }

        return values;
      }

        if (value is Enum enumValue)
        {
            return enumAttributeReceiver.ReceiveAttributeValue<T>(enumValue);
        }

        // Values that are neither a sequence nor an enum are only logged at debug level and give
        // null.
        Log.Debug(string.Format("Could not convert object '{0}' as Enum or Enumerable of Enum to String. Returning null.", value));

        return null;
    }

    private object ConvertBackFrom<T>(object value, Type targetType)
      where T : IDescriptionAttribute
    {
      // The string test must come before the IEnumerable test, because a string is itself
      // enumerable and would otherwise be handled as a sequence of characters.
      if (value is string friendlyName)
      {
        return this.enumAttributeReceiver.ReceiveEnumerationValue<T>(friendlyName, targetType);
      }

      var list = value as IEnumerable;
      if (list != null)
      {
        var values = this.enumAttributeReceiver.ReceiveEnumerationsValues<T>(list, targetType).ToList();
        if (!values.Any())
        {
          return null;
        }

        return values;
      }

      return null;
    }
  }
}
