namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    /// <summary>
    ///     Used to clear a given channel
    /// </summary>
    public interface IConfigurationClearer
    {
        /// <summary>
        ///     Clears the functionality of a given channel
        /// </summary>
        /// <param name="channel">The channel to be cleared</param>
        void Clear(IChannelModel channel);
    }
}
