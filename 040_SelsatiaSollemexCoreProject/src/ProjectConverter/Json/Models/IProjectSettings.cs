namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Models
{
    /// <summary>
    /// Represents the project settings object.
    /// </summary>
    public interface IProjectSettings
    {
        /// <summary>
        /// Gets the name of the project.
        /// </summary>
        string Name { get; }

	    /// <summary>
		/// Gets the stored visualization feature state.
	    /// </summary>
	    /// <returns>The stored state of the visualization feature.</returns>
		bool? VisualizationSettings { get; }

	    /// <summary>
		/// Gets the stored alarm system feature state.
	    /// </summary>
	    /// <returns>The stored state of the alarm system feature.</returns>
		bool? AlarmSystemSettings { get; }

	    /// <summary>
		/// Gets the stored logic editor feature state.
	    /// </summary>
	    /// <returns>The stored state of the logic editor feature.</returns>
		bool? LogicEditorSettings { get; }

	    /// <summary>
		/// Gets the stored timer feature state.
	    /// </summary>
	    /// <returns>The stored state of the timer feature.</returns>
		bool? TimerSettings { get; }

	    /// <summary>
		/// Gets the stored scenes feature state.
	    /// </summary>
	    /// <returns>The stored state of the scenes feature.</returns>
		bool? ScenesSettings { get; }

	    /// <summary>
		/// Gets the stored door communication feature state.
	    /// </summary>
	    /// <returns>The stored state of the door communication feature.</returns>
		bool? DoorCommunicationSettings { get; }
    }
}
