/*
 * Builds channel information from a package channel, given the set of names already in use plus an
 * optional object id, index and smart index.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public interface IChannelInformationCreator
   {
      IChannelInformation Create(IPackageChannelModel channel, HashSet<string> existingNames, int calculatedObjectId = 0,
         int calcualatedIndex = 0, string smartIndex = null);
   }
}
