namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Encapsulated project settings
    /// </summary>
    public interface IProjectSettings
    {
        /// <summary>
        /// Gets name of the project
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets boolean value indicating whether the visualization should be generated or not
        /// </summary>
        bool VisualizationSettings { get; }

        /// <summary>
        /// Gets a boolean value indicating whether the alarming system is active or not
        /// </summary>
        bool AlarmSystemSettings { get; }

        /// <summary>
        /// Gets a boolean value indicating whether the logic editor is active or not
        /// </summary>
        bool LogicEditorSettings { get; }

        /// <summary>
        /// Gets a boolean value indicating whether the timer is active or not
        /// </summary>
        bool TimerSettings { get; }

        /// <summary>
        /// Gets a boolean value indicating whether the scenes are active or not
        /// </summary>
        bool ScenesSettings { get; }

        /// <summary>
        /// Gets a boolean value indicating whether the secure device access is active or not
        /// </summary>
        bool SecureDeviceAccessSettings { get; }

        /// <summary>
        /// Gets a boolean value indicating whether the DoorCommunication is active or not
        /// </summary>
        bool DoorCommunicationSettings { get; }
    }
}
