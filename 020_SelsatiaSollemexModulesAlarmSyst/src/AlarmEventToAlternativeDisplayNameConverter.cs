/*
 * Turns an alarm event view model into the text a binding shows. The burglar event gets the
 * magnetic-contact function label, every other event gets its own display name, and any other
 * input gets an empty string. The conversion works one way only.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Provider;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Types;

    public class AlarmEventToAlternativeDisplayNameConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-blank unique name for the burglar event is required too, so without one even a
            // valid view model yields an empty string.
            if (value is IAlarmEventViewModel source && !string.IsNullOrWhiteSpace(
                    AlarmEventFactory.GetUniqueName(AlarmEvent.Burglar)))
            {
                if (!source.Identifier.Equals(AlarmEventFactory.GetUniqueName(AlarmEvent.Burglar)))
                {
                    return source.DisplayName;
                }

                // Only the burglar event gets here, and it is shown under the magnetic-contact
                // label rather than its own display name.
                return Resources.AlarmSystemEventMagneticContactFunction;
            }

            return string.Empty;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back throws, so a binding using this converter must be one-way.
            throw new NotSupportedException();
        }
    }
}
