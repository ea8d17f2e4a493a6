using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// This interface encapsulates a result of a event bus activity that denotes whether
    /// a configuration was successfully applied to the target or not, also showing a timestamp and
    /// an identifier of the changed object.
    /// </summary>
    public interface IConfigurationResult
    {
        /// <summary>
        /// Identification string of the object that is the subject of the configuration.
        /// </summary>
        string Urn { get; }

        /// <summary>
        /// Nullable because State may hold text without a matching enum value.
        /// </summary>
        ComponentResultStates? StateEnum { get; }

        /// <summary>
        /// Kept as text, as received.
        /// </summary>
        string Timestamp { get; }

        string State { get; set; }

        /// <summary>
        /// Update the current instance with a possibly different state.
        /// </summary>
        /// <returns>true/false depending on whether the <paramref name="configurationResult"/> changed anything in the instance.</returns>
        bool Update(IConfigurationResult configurationResult);
    }
}
