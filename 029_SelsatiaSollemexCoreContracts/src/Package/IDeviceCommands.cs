namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Describes the usage of the management firmware's device command entities
    /// </summary>
    public interface IDeviceCommands
    {
        /// <summary>
        /// One entry per management command, each with its own availability and security flag.
        /// </summary>
        IDeviceCommand ProjectDataHost { get; }
        IDeviceCommand ProjectDataReset { get; }
        IDeviceCommand ProjectSafe { get; }
        IDeviceCommand ConfigurationReset { get; }
        IDeviceCommand FactoryReset { get; }
    }
}
