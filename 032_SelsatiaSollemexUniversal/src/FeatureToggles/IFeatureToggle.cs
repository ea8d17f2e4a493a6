namespace Selsatia.Sollemex.Universal.FeatureToggles
{
    /// <summary>
    /// Indicates that a feature toggle use a simple key value access
    /// </summary>
    public interface IFeatureToggle
    {
        /// <summary>
        /// Returns whether the feature named by the key is switched on.
        /// </summary>
        bool this[string key] { get; }
    }
}
