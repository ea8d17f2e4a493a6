/*
 * Groups version information for a device's software parts as read-only properties, one
 * IDeviceVersionInformation per named part.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceVersionInformations
    {
        IDeviceVersionInformation LogicEngine { get; }

        /// <summary>
        ///     Holds the information about the version of the Logic Node Api.
        /// </summary>
        IDeviceVersionInformation Logicnodeapi { get; }

        IDeviceVersionInformation Gds { get; }

        IDeviceVersionInformation Gdsapi { get; }

        IDeviceVersionInformation Configurationservice { get; }

        /// <summary>
        /// Member names keep their underscores and casing as written; renaming one changes the
        /// contract for every implementer.
        /// </summary>
        IDeviceVersionInformation Firmwareupdate_xmlrpc { get; }

        IDeviceVersionInformation Deviceplugindescription { get; }

        /// <summary>
        /// The seven Obvobex_ members cover device, definitions, device definition, applications,
        /// alarm components, functions and components.
        /// </summary>
        IDeviceVersionInformation Obvobex_device { get; }

        IDeviceVersionInformation Obvobex_definitions { get; }

        IDeviceVersionInformation Obvobex_devicedefinition { get; }

        IDeviceVersionInformation Obvobex_applications { get; }

        IDeviceVersionInformation Obvobex_alarmcomponents { get; }

        IDeviceVersionInformation Obvobex_functions { get; }

        IDeviceVersionInformation Obvobex_components { get; }
    }
}
