using Sollemex.LogicModule.Editor.Properties;

namespace Sollemex.LogicModule.Editor
{
    /// <summary>
    /// Contains the plugin to force update nodes
    /// </summary>
    internal class ExpertModeService : IExpertModeService
    {
        public bool ForceUpdate
        {
            // Reads the persisted user setting, so the value survives restarts of the tool.
            get { return Settings.Default.ForceNodeUpdate; }
        }

        /// <summary>
        /// Determines force updating logic nodes who have the same node version
        /// </summary>
        public void ForceUpdateLogicNodesWithSameVersion(bool value)
        {
            // Save is needed right away, otherwise the change would be lost when the application
            // exits.
            Settings.Default.ForceNodeUpdate = value;
            Settings.Default.Save();
        }
    }
}
