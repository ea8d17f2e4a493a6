namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Data model for a device hint.
    /// </summary>
    public interface IPackageDeviceInteractionHint
    {
        /// <summary>
        /// False when the package provides no hint of the requested DeviceHintEnum type.
        /// </summary>
        bool Available { get; }
        /// <summary>
        /// Title shown for the hint.
        /// </summary>
        string Title { get; }
        /// <summary>
        /// Free text content of the hint.
        /// </summary>
        string Value { get; }
    }
}
