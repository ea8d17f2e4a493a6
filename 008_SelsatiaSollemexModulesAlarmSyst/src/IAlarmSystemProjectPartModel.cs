namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    using Core.Contracts.Projects;

    /// <summary>
    /// Defines the <see cref="IAlarmSystemProjectPartModel" />
    /// </summary>
    public interface IAlarmSystemProjectPartModel : IProjectPartModel
    {
        /// <summary>
        /// Gets or sets a value indicating whether VdsConformity
        /// </summary>
        bool VdsConformity { get; set; }
       

        /// <summary>
        /// Gets or sets a value indicating whether SecurityGuard
        /// </summary>
        bool SecurityGuard { get; set; }

        /// <summary>
        /// Gets or sets UseKnx configuration value.
        /// </summary>
        /// <remarks>
        /// The value indicates if its allowed/expected to send/receive KNX events to/from the KNX Server and
        /// if bridges must be deployed for this project.
        /// </remarks>
        bool UseKnx { get; set; }
    }
}
