/*
 * Exception that carries the package device model it concerns; it passes no message to the base
 * Exception.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Device.Capability
{
    public class DeviceCapabilityValidationException : Exception
    {
        public DeviceCapabilityValidationException(IPackageDeviceModel device)
        {
            Device = device;
        }

        public IPackageDeviceModel Device { get; set; }
    }
}
