using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts
{
    /// <summary>
    /// Creates the channel model of a package channel for the hosts it supports; the channel
    /// service asks each factory with CanCreate and creates with the first that agrees.
    /// </summary>
    public interface IChannelModelFactory
    {
        bool CanCreate(IPackageChannelModel channel, IServiceObject channelHost);

        IChannelModel Create(IPackageChannelModel channel, string parentUri, int index, string smartIndex, int calculatedIndex, int calculatedObjectId, HashSet<string> existingNames, params IPackageModelBase[] dependencies);
    }
}
