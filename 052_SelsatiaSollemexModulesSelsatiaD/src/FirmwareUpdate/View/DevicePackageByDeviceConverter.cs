/*
 * Filters catalog items down to one device type for a multi-binding.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.View
{
    public class DevicePackageByDeviceConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
          // The first bound value supplies the catalog items, and the string form of the last
          // supplies the type. For example, if the last value's ToString gives "A", only items
          // whose Model.Type equals "A" are returned. The filter is lazy and is evaluated when the
          // view enumerates it.
          var deviceCatalogItems = values.First() as IEnumerable<IDeviceCatalogItemViewModel>;
            var deviceType = values.Last().ToString();

            return deviceCatalogItems.Where(dev => deviceType.Equals(dev.Model.Type));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
