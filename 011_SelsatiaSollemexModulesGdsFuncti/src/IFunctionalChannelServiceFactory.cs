namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Builds channel services; both arguments are optional.
    /// </summary>
    public interface IFunctionalChannelServiceFactory
    {
        /// <summary>
        /// historyKey may be null; localizationStrings may be empty.
        /// </summary>
        IFunctionalChannelService Create(string historyKey = null, params string[] localizationStrings);

        /// <summary>
        /// A service working on the given repository.
        /// </summary>
        IFunctionalChannelService Create(IRepository repository);
    }
}
