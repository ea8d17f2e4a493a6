namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Describes the hourly rates of a calculation.
    /// </summary>
    public interface ICalculationHourlyRates
    {
        /// <summary>
        /// Gets the installation rate.
        /// </summary>
        double? Installation { get; }

        /// <summary>
        /// Gets the programming rate.
        /// </summary>
        double? Programming { get; }

        /// <summary>
        /// Gets the wiring system rate.
        /// </summary>
        double? WiringSystem { get; }
    }
}
