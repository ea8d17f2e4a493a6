/*
 * Carries one component's name, type and version, stored as passed with no checks and settable
 * only through the constructor.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    using System;

    public class DeviceVersionInformation : IDeviceVersionInformation
    {
        public DeviceVersionInformation(string name, string type, Version version)
        {
            this.Name = name;
            this.Type = type;
            this.Version = version;
        }

        public string Name { get; private set; }

        public string Type { get; private set; }

        public Version Version { get; private set; }
    }
}
