using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    /// <summary>
    /// Catalog view of a discovered alarm component; RawHardwareId is the id as found, HardwareId
    /// the form used for display.
    /// </summary>
    public interface IDiscoveredAlarmComponentViewModel : ICatalogItemViewModel
    {
        string HardwareId { get; }

        string RawHardwareId { get; }

        string TypeUrn { get; }

        IPackageAlarmComponentModel Model { get; }

        /// <summary>
        /// Whether a device of the project already holds the component.
        /// </summary>
        bool IsAssigned { get; }

        void SetAssigned(bool value);
    }
}
