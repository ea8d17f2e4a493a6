/*
 * Converts datapoint values to and from UI strings, with the datapoint model passed alongside each
 * value.
 */
using Selsatia.Sollemex.Core.Contracts.DataPoints;

namespace Selsatia.Sollemex.Core.Contracts.TypeConverter
{
   public interface IUiDatapointValueConverter
   {
      string ConvertToString(object value, IDataPointModel datapointUrn);
      object ConvertFromString(string value, IDataPointModel dataPointModel);
   }
}
