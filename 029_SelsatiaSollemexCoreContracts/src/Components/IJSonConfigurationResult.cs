namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// This interface encapsulates a result of a event bus activity that denotes whether
    /// a configuration was successfully applied to the target or not, also showing a timestamp and
    /// an identifier of the changed object.
    /// </summary>
    /// <remarks>This interface is used to support serialization in Version 2.
    /// It is essentially the same as <see cref="IConfigurationResult"/>, but marks the properties for easier JSON serialisation.</remarks>
    public interface IJSonConfigurationResult
    {
        /// <summary>
        /// Kept as text to match the serialized form.
        /// </summary>
        string State { get; set; }
        string Timestamp { get; set; }
        /// <summary>
        /// Read-only; it identifies the configured object.
        /// </summary>
        string Urn { get; }
    }
}
