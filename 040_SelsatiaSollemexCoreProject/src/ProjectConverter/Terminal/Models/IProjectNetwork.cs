namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Describes the project network.
    /// </summary>
    public interface IProjectNetwork
    {
        /// <summary>
        /// Gets a value indicating whether ventilation plate.
        /// </summary>
        bool? VentilationPlate { get; }

        /// <summary>
        /// Gets a value indicating whether blanking panels.
        /// </summary>
        bool? BlankingPanels { get; }

        /// <summary>
        /// Gets a value indicating whether measurement.
        /// </summary>
        bool? Measurement { get; }

        /// <summary>
        /// Gets the socket strip quantity.
        /// </summary>
        int? SocketStripQuantity { get; }

        /// <summary>
        /// Gets the component shelf fixed quantity.
        /// </summary>
        int? ComponentShelfFixedQuantity { get; }

        /// <summary>
        /// Gets the component shelf sliding quantity.
        /// </summary>
        int? ComponentShelfSlidingQuantity { get; }

        /// <summary>
        /// Gets the port assignment.
        /// </summary>
        int? PortAssignment { get; }

        /// <summary>
        /// Gets the connection technology identifier.
        /// </summary>
        int? ConnectionTechnologyId { get; }

        /// <summary>
        /// Gets the optical fibre connection identifier.
        /// </summary>
        int? OpticalFibreConnectionId { get; }

        /// <summary>
        /// Gets the device identifier for patch cables.
        /// </summary>
        int? PatchCableDeviceId { get; }

        /// <summary>
        /// Gets the rack identifier for patch cables.
        /// </summary>
        int? PatchCableRackId { get; }

        /// <summary>
        /// Gets the rack variant identifier.
        /// </summary>
        int? RackVariantId { get; }

        /// <summary>
        /// Gets the phone panel identifier.
        /// </summary>
        int? PhonePanelId { get; }

        /// <summary>
        /// Gets the UPS identifier.
        /// </summary>
        int? UpsId { get; }
    }
}
