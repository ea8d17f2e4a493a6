namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Describes the project door communication.
    /// </summary>
    public interface IProjectDoorCommunication
    {
        /// <summary>
        /// Gets a value indicating whether mobile app control.
        /// </summary>
        bool? MobileAppControl { get; }

        /// <summary>
        /// Gets a value indicating whether preliminary notes.
        /// </summary>
        bool? PreliminaryNotes { get; }

        /// <summary>
        /// Gets a value indicating whether new doorbell per floor.
        /// </summary>
        bool? NewDoorBellperFloor { get; }

        /// <summary>
        /// Gets a value indicating whether doorbells in same network.
        /// </summary>
        bool? DoorBellsInSameNetwork { get; }

        /// <summary>
        /// Gets the doorbell 1 address.
        /// </summary>
        string DoorBell1 { get; }

        /// <summary>
        /// Gets the doorbell 2 address.
        /// </summary>
        string DoorBell2 { get; }

        /// <summary>
        /// Gets the doorbell 3 address.
        /// </summary>
        string DoorBell3 { get; }

        /// <summary>
        /// Gets the doorbell 4 address.
        /// </summary>
        string DoorBell4 { get; }

        /// <summary>
        /// Gets the cable laying identifier.
        /// </summary>
        int? CableLayingId { get; }
    }
}
