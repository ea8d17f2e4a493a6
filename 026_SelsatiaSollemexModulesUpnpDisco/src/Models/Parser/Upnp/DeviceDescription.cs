using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Upnp;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models.Parser.Upnp
{
    /// <summary>
    /// Values of the device element of a UPnP device description.
    /// </summary>
    public class DeviceDescription : IDeviceDescription
    {
        public DeviceDescription(string deviceType, string friendlyName, string modelName, string modelUrl, string udn, string presentationUrl)
        {
            this.DeviceType = deviceType;
            this.FriendlyName = friendlyName;
            this.ModelName = modelName;
            this.ModelUrl = modelUrl;
            this.Udn = udn;
            this.PresentationUrl = presentationUrl;
        }

        public string ModelUrl { get; }

        public string DeviceType { get; }

        public string FriendlyName { get; }

        public string Udn { get; }

        public string ModelName { get; }

        public string PresentationUrl { get; }
    }
}
