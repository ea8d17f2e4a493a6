/*
 * Decides which device commands a discovered device supports, based on its type string and
 * firmware version. A few known device types get fixed command sets chosen by firmware ranges.
 * Every other device, and a known type whose firmware is above the handled ranges, falls through
 * to a lookup in the found-device-package collection. That lookup yields the package's own
 * commands when it implements IDeviceCommands, and otherwise a set with every command unavailable.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    public class DeviceCommandFactory : IDeviceCommandFactory
    {
        /// <summary>
        /// These sets are static and shared by every call and every matching device, so changing
        /// one in place would change the result for all such devices. Default and the other plain
        /// `new DeviceCommands()` sets have every command unavailable.
        /// </summary>
        static readonly IDeviceCommands Default = new DeviceCommands();
        static readonly IDeviceCommands Gikxiprt01A = new DeviceCommands();
        static readonly IDeviceCommands Gikxiprt01B = new DeviceCommands
        {
            FactoryReset = new DeviceCommand
            {
                Available = true
            }
        };
        static readonly IDeviceCommands Gikxpif01 = new DeviceCommands();
        static readonly IDeviceCommands Gilomokx01A = new DeviceCommands
        {
            FactoryReset = new DeviceCommand
            {
                Available = true
            },
            ProjectDataReset = new DeviceCommand
            {
                Available = true
            },
        };
        static readonly IDeviceCommands Gilomokx01B = new DeviceCommands
        {
            FactoryReset = new DeviceCommand
            {
                Available = true
            },
            ProjectSafe = new DeviceCommand
            {
                Available = true
            },
            ProjectDataReset = new DeviceCommand
            {
                Available = true
            },
        };
        static readonly IDeviceCommands Gig1lxkxip = new DeviceCommands
        {
            FactoryReset = new DeviceCommand
            {
                Available = true
            }
        };

        private readonly IFoundDevicePackageCollection foundDevicePackagesCollection;
        public DeviceCommandFactory(IFoundDevicePackageCollection foundDevicePackagesCollection)
        {
            this.foundDevicePackagesCollection = foundDevicePackagesCollection;
        }

        /// <summary>
        /// The result is always completed synchronously through Task.FromResult unless the package
        /// lookup is reached. Type matching is exact and case-sensitive, so an unlisted or
        /// differently cased type goes straight to the package lookup.
        /// </summary>
        public async Task<IDeviceCommands> GetDeviceCommands(IDiscoveredDeviceModel discoveredDeviceModel)
        {
            switch (discoveredDeviceModel.Type)
            {
                case "GIKXIPRT01":
                    // The bounds are exclusive. Firmware 2.9 gets Gikxiprt01A, 3.0 up to 3.x gets
                    // Gikxiprt01B with factory reset, and 4.0 or later breaks out to the package
                    // lookup.
                    if (discoveredDeviceModel.FirmwareVersion < new System.Version("3.0"))
                    {
                        return await Task.FromResult(Gikxiprt01A);
                    }
                    if (discoveredDeviceModel.FirmwareVersion < new System.Version("4.0"))
                    {
                        return await Task.FromResult(Gikxiprt01B);
                    }
                    break;
                // GIKXIPIF01 never reaches the package lookup, whatever its firmware version.
                case "GIKXIPIF01":
                    return await Task.FromResult(Gikxpif01);
                case "GILOMOKX01":
                    {
                        // Below 1.2 gives factory reset and project data reset. From 1.2 up to
                        // below 2.0 ProjectSafe is added as well. From 2.0 on, the package
                        // decides.
                        if (discoveredDeviceModel.FirmwareVersion < new System.Version("1.2"))
                        {
                            return await Task.FromResult(Gilomokx01A);
                        }
                        if (discoveredDeviceModel.FirmwareVersion < new System.Version("2.0"))
                        {
                            return await Task.FromResult(Gilomokx01B);
                        }

                        break;
                    }
                case "GIG1LXKXIP":
                    {
                        if (discoveredDeviceModel.FirmwareVersion < new System.Version("2.0"))
                        {
                            return await Task.FromResult(Gig1lxkxip);
                        }

                        break;
                    }
            }

            // Reached by unknown types and by known types above their handled firmware range. A
            // package that is null or does not implement IDeviceCommands yields Default, so
            // callers never get null from this path.
            var packagedata = await foundDevicePackagesCollection.GetDevicePackage(discoveredDeviceModel);
            return packagedata as IDeviceCommands ?? Default;
        }

    }
}
