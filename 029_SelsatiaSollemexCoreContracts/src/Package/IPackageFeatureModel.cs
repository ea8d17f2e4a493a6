using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// A device support information.
    /// </summary>
    public interface IPackageFeatureModel
    {
        /// <summary>
        /// Gets the value (free string to communicate with client).
        /// </summary>
        string Value { get; }

        /// <summary>
        /// Gets a value indicating whether the device supports the feature or not.
        /// </summary>
        bool Available { get; }
    }
}
