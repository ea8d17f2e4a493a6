using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// Creates channel references from package definitions.
    /// </summary>
    public interface IChannelRefModelFactory
    {
        /// <summary>
        /// Creates a configuration model based on a given package model.
        /// </summary>
        /// <param name="packageChannelRefModel">Package model to create from.</param>
        /// <param name="componentModel"><see cref="IComponentModel"/> instance to which the channel ref shall be assigned.</param>
        IChannelRefModel Create(IPackageChannelRefModel packageChannelRefModel, IComponentModel componentModel, ISubComponentModel subComponentModel, int channelRefCounter, 
            IEnumerable<IChannelRefModel> existingChannelRefs, string latestSmartIndex);
    }
}
