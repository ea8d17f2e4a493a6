/*
 * Carries the project name and one on/off flag for each feature area: visualization, alarm system,
 * logic editor, timers, scenes, secure device access and door communication.
 */
namespace Selsatia.Sollemex.Core.Project.ProjectCreation.Models
{
    public class ProjectSettings : Contracts.ProjectCreation.IProjectSettings
    {
        public string Name { get; internal set; }
        public bool VisualizationSettings { get; internal set; }
        public bool AlarmSystemSettings { get; internal set; }
        public bool LogicEditorSettings { get; internal set; }
        public bool TimerSettings { get; internal set; }
        public bool ScenesSettings { get; internal set; }
        public bool SecureDeviceAccessSettings  { get; internal set; }
        public bool DoorCommunicationSettings { get; internal set; }
    }
}
