namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    /// <summary>
    ///     Used to re-initialize a given channel
    /// </summary>
    public interface IReInitializer
    {
        /// <summary>
        /// Sets any defaults that can be set
        /// </summary>
        /// <param name="channel">The channel to be re-initialized</param>
        void SetDefaults(IChannelModel channel);
    }
}
