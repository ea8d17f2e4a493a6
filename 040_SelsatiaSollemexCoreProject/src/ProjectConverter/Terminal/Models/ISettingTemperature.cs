namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Describes the temperature settings of a device. Both flags are nullable, so an absent value
    /// stays distinct from false.
    /// </summary>
    public interface ISettingTemperature
    {
        /// <summary>
        /// Gets whether device has the temperature function lowering.
        /// </summary>
        bool? Lowering { get; }

        /// <summary>
        /// Gets whether device has the temperature function comfort.
        /// </summary>
        bool? Comfort { get; }
    }
}
