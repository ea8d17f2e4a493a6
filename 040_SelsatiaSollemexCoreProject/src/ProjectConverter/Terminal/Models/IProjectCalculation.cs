namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Describes a project calculation.
    /// </summary>
    public interface IProjectCalculation
    {
        /// <summary>
        /// Gets the planning basis identifier.
        /// </summary>
        int? PlanningBasisId { get; }

        /// <summary>
        /// Gets the planning type identifier.
        /// </summary>
        int? PlanningTypeId { get; }

        /// <summary>
        /// Gets the planning basis light.
        /// </summary>
        string PlanningBasisLight { get; }

        /// <summary>
        /// Gets the planning basis shadow.
        /// </summary>
        string PlanningBasisShadow { get; }

        /// <summary>
        /// Gets the planning basis climate.
        /// </summary>
        string PlanningBasisClimate { get; }

        /// <summary>
        /// Gets the installation.
        /// </summary>
        AutoBoolEnum? Installation { get; }

        /// <summary>
        /// Gets the programming.
        /// </summary>
        AutoBoolEnum? Programming { get; }

        /// <summary>
        /// Gets the wiring system.
        /// </summary>
        AutoBoolEnum? WiringSystem { get; }

        /// <summary>
        /// Gets the factors.
        /// </summary>
        ICalculationFactors Factors { get; }

        /// <summary>
        /// Gets the hourly rates.
        /// </summary>
        ICalculationHourlyRates HourlyRates { get; }

        /// <summary>
        /// Gets the extra rates.
        /// </summary>
        ICalculationExtraRates ExtraRates { get; }
    }
}
