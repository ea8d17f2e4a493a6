/*
 * WPF value converter that turns a bound device type into a resource from the running
 * application's resources. It takes the key from its own DeviceIconReceiver and falls back to a
 * second key when the first is not found.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Selsatia.Sollemex.Core.Contracts.Icons;

namespace Selsatia.Sollemex.Core.Ui.Icons
{
    public class DeviceTypeToDrawingBrushConverter : IValueConverter
    {
        private readonly IDeviceIconReceiver deviceIconReceiver;

        public DeviceTypeToDrawingBrushConverter()
        {
            deviceIconReceiver = DeviceIconReceiver.CreateStatic();
        }

        public string DefaultResourceName { get; set; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var deviceIconResource = deviceIconReceiver.GetDeviceIconResource(value as string);

            // The fallback order is a string ConverterParameter, then DefaultResourceName, then
            // the constant. With no parameter and DefaultResourceName "X", the fallback is "X".
            var fallBackIconResource = parameter as string ?? DefaultResourceName ?? "SelsatiaIconTodo";

            if (deviceIconResource != null)
            {
                // TryFindResource returns null on a miss, so the result is null when neither key
                // is found.
                return Application.Current.TryFindResource(deviceIconResource)
                       ?? Application.Current.TryFindResource(fallBackIconResource);
            }
            return new DrawingBrush();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
