/*
 * Holds one scene report row linking a data point name to scene set, device, channel and trigger
 * data point names.
 */
namespace Sollemex.GdsChannels.Scenes.Reports
{
    public class SceneReportRow
    {
        /// <summary>
        /// Only the data point name is required; a row built from it alone has null in every other
        /// column, and setters are private so values stay fixed.
        /// </summary>
        public SceneReportRow(string dataPointName, string sceneSetName = null, string deviceName = null, string channelName = null, string triggerDataPointName = null)
        {
            this.SceneSetName = sceneSetName;
            this.DeviceName = deviceName;
            this.ChannelName = channelName;
            this.DataPointName = dataPointName;
            this.TriggerDataPointName = triggerDataPointName;
        }

        public string SceneSetName { get; private set; }

        public string DeviceName { get; private set; }

        public string ChannelName { get; private set; }

        public string DataPointName { get; private set; }

        public string TriggerDataPointName { get; private set; }
    }
}
