/*
 * Resets a function scene channel by emptying its scene data points and scene configurations.
 * Channels of any other type are left untouched.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models
{
    internal class FunctionSceneModelConfigurationClearer : IConfigurationClearer
    {
        public void Clear(IChannelModel channel)
        {
            // The as-cast gives null for any channel that is not an IFunctionSceneModel, so the
            // private overload then does nothing.
            Clear(channel as IFunctionSceneModel);
        }

        private void Clear(IFunctionSceneModel functionSceneChannel)
        {
            functionSceneChannel?.SceneDataPoints?.Clear();
            functionSceneChannel?.SceneConfigurations?.Clear();
        }
    }
}
