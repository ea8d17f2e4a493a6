/*
 * Declares a factory that builds IFunctionalChannelService instances, either from an optional
 * history key plus localization strings or from a given IRepository.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.ChannelFactory;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.DeviceFactory;
    using Selsatia.Sollemex.Core.Contracts.FunctionalDataPointTypes;
    using Selsatia.Sollemex.Core.Contracts.History;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;

    public interface IFunctionalChannelServiceFactory
    {
        /// <summary>
        /// historyKey defaults to null and params accepts any number of strings, including none, so
        /// a bare Create() call binds to this overload.
        /// </summary>
        IFunctionalChannelService Create(string historyKey = default(string), params string[] localizationStrings);

        IFunctionalChannelService Create(IRepository repository);
    }
}
