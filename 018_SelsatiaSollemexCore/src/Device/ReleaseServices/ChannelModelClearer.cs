/*
 * Base clearer for a released channel: disables and hides it, replaces its configuration with an
 * empty Configuration element, and empties its parameter sets and any input or output data point
 * lists.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;

namespace Selsatia.Sollemex.Core.Device.ReleaseServices
{
    internal class ChannelModelClearer : IConfigurationClearer
    {
        public void Clear(IChannelModel channel)
        {
            channel.Enabled = false;
            channel.Visible = false;
            channel.Configuration = new XElement("Configuration");
            channel.ParameterSetsModel.Clear();
            // Data point lists are cleared only when present.
            channel.InputDataPoints?.Clear();
            channel.OutputDataPoints?.Clear();
        }
    }
}
