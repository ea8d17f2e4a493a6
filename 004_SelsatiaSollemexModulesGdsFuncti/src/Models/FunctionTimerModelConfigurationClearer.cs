/*
 * Timer counterpart of the scene clearer: it empties the scene data points and timer
 * configurations of a function timer channel and ignores every other channel.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models
{
    internal class FunctionTimerModelConfigurationClearer : IConfigurationClearer
    {
        public void Clear(IChannelModel channel)
        {
            Clear(channel as IFunctionTimerModel);
        }

        private void Clear(IFunctionTimerModel functionTimerChannel)
        {
            // Each collection is null-checked on its own, so a null SceneDataPoints does not stop
            // TimerConfigurations from being cleared.
            functionTimerChannel?.SceneDataPoints?.Clear();
            functionTimerChannel?.TimerConfigurations?.Clear();
        }
    }
}
