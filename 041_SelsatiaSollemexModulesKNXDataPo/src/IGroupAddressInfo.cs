/*
 * Declares a contract for a group address entry with a settable description, numeric value and
 * name.
 */
namespace Selsatia.Sollemex.Modules.KNXDataPoint.Contracts
{
	public interface IGroupAddressInfo
	{
    /// <summary>
    /// Beschreibung
    /// </summary>
      string Description { get; set; }

      /// <summary>
      /// Unsigned 16-bit, so values range from 0 to 65535.
      /// </summary>
      ushort Value { get; set; }

      string Name { get; set; }
	}
}
