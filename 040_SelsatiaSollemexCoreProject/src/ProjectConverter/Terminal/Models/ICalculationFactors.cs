namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Describes the factors of a calculation.
    /// </summary>
    public interface ICalculationFactors
    {
        /// <summary>
        /// Gets the installation factor.
        /// </summary>
        double? Installation { get; }

        /// <summary>
        /// Gets the programming factor.
        /// </summary>
        double? Programming { get; }

        /// <summary>
        /// Gets the wiring system factor.
        /// </summary>
        double? WiringSystem { get; }

        /// <summary>
        /// Gets the basic costs factor.
        /// </summary>
        double? BasicCosts { get; }
    }
}
