namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    /// <summary>
    /// Decision map for collisions during a commission with existing data (e.g. in the OBVOBEX or on the device)
    /// </summary>
    public enum UserDecision
    {
        /// <summary>
        /// The project data wins over the data on the device.
        /// </summary>
        KeepObvobex,
        KeepDevice,
        /// <summary>
        /// Stops the commissioning instead of resolving the collision.
        /// </summary>
        Cancel,
        Remove,
        Patch,
        Ignore
    }
}
