/*
 * Contract for a device with a settable address that can be resolved to IP addresses.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    using System.Net;

    public interface IGipsDevice
    {
        string Address { get; set; }

        IPAddress[] ResolveIpAddress();
    }
}
