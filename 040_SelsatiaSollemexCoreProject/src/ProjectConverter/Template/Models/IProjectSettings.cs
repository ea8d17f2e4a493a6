namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models
{
    /// <summary>
    /// Describes a project settings information.
    /// </summary>
    public interface IProjectSettings
    {
        /// <summary>
        /// Gets an optional value indicating whether a visualization configuration shall be created.
        /// The default value is <c>true</c>.
        /// </summary>
        bool? VisualizationSettings { get; }

        /// <summary>
        /// Gets an optional value indicating whether an alarm-system configuration shall be created.
        /// The default value is <c>false</c>.
        /// </summary>
        bool? AlarmSystemSettings { get; }

        /// <summary>
        /// Gets an optional value indicating whether a logic-editor configuration shall be created.
        /// The default value is <c>false</c>.
        /// </summary>
        bool? LogicEditorSettings { get; }

        /// <summary>
        /// Gets an optional value indicating whether a timers configuration shall be created.
        /// The default value is <c>false</c>.
        /// </summary>
        bool? TimerSettings { get; }

        /// <summary>
        /// Gets an optional value indicating whether a scenes configuration shall be created.
        /// The default value is <c>false</c>.
        /// </summary>
        bool? ScenesSettings { get; }

        /// <summary>
        /// Gets an optional value indicating whether a door communication configuration shall be created.
        /// The default value is <c>false</c>.
        /// </summary>
        bool? DoorCommunicationSettings { get; }

        /// <summary>
        /// Gets an optional value indicating whether a secure device access configuration shall be created.
        /// The default value is <c>false</c>.
        /// </summary>
        bool? SecureDeviceAccessSettings { get; }
    }
}
