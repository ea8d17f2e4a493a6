using Selsatia.Sollemex.Core.Contracts.Channel;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Compares names against the origin default name of a device package.
    /// </summary>
    public interface ILocalizationOriginsLoader
    {
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if object is not initialized.
        /// </exception>
        string OriginDefaultName { get; }

        /// <returns><value>true</value> if the object has been initialized and <paramref name="newName"/> is the origin in a device package, else <value>false</value></returns>
        bool MatchesDevicePackageValue(string newName);

        /// <returns><value>true</value> if the object has been initialized and <paramref name="newName"/> is not the origin in a device package, else <value>false</value></returns>
        bool DoesNotMatchDevicePackageName(string newName);
    }
}
