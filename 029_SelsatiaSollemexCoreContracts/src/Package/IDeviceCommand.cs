namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Describes the usage of the management firmware's device command entities
    /// </summary>
    public interface IDeviceCommand
    {
        /// <summary>
        /// Whether the device offers this command, and whether it needs a secure call.
        /// </summary>
        bool Available { get; }
        bool Secure { get; }
    }
}
