namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Rules
{
    using System.Collections.Generic;

    /// <summary>
    /// Describes an object for providing information about mapping between KNX Terminal and universal project model.
    /// </summary>
    public interface ITerminalMapping
    {
        /// <summary>
        /// Gets the KNX Terminal version.
        /// </summary>
        int Version { get; }

        /// <summary>
        /// Gets the mapping of rooms.
        /// </summary>
        IDictionary<int, IRoomMatch> RoomMapping { get; }

        /// <summary>
        /// Gets the mapping of devices.
        /// </summary>
        IDictionary<IDeviceIdentifier, IDeviceMatch> DeviceMapping { get; }
    }
}
