namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    public interface IChannelViewService
    {
        /// <summary>
        /// creates a channel in a location, according to the given template model
        /// </summary>
        /// <param name="channelmodel">template</param>
        /// <param name="building">location</param>
        /// <returns>new channel</returns>
        IChannelView CreateChannel(
            IChannelViewTemplateModel channelmodel,
            Buildings.ILocationModel building);

        void DeleteChannel(IChannelView channelView);

        /// <summary>
        /// Overload that works against a caller-supplied repository instead of a default one.
        /// </summary>
        void DeleteChannel(Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IRepository repository, IChannelView channelView);
    }
}
