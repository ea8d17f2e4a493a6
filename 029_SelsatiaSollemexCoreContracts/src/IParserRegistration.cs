/*
 * Finds the entity parser for either a service object model or a feed SyndicationItem. Both
 * lookups return the same parser type.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
    using Selsatia.Sollemex.Universal.Interfaces;
    using System.ServiceModel.Syndication;

    public interface IParserRegistration
    {
        IEntityParser GetParserByModel(IServiceObject device);

        IEntityParser GetParserBySyndicationItem(SyndicationItem syndicationItem);
    }
}
