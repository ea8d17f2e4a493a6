/*
 * Declares an empty class with no members or behavior.
 */
namespace Selsatia.Sollemex.Core.Device
{
    public class AvailableDevice
    {
    }
}
