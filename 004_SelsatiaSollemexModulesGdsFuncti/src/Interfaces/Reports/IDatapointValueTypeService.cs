/*
 * Converts a raw value string to a local string, keyed by its value type URN.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Reports
{
   public interface IDatapointValueTypeService
   {
      string ConvertToLocalString(string valueTypeUrn, string value);
   }
}
