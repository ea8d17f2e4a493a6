namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts
{
    /// <summary>
    /// Builds channel services; both arguments are optional.
    /// </summary>
    public interface IFunctionalChannelServiceFactory
    {
        /// <summary>
        /// historyKey may be null; localizationStrings may be empty.
        /// </summary>
        IFunctionalChannelService Create(string historyKey = null, params string[] localizationStrings);
    }
}
