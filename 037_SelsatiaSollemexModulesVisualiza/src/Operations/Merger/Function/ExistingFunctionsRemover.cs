/*
 * Deletes every function model associated with a channel. This happens only when the given link is
 * a channel-views-to-channels link and has a Channel-category member. Any other link, a null link,
 * or a channel that is not cached leaves the repository unchanged.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace Selsatia.Sollemex.Modules.Visualization.Operations.Merger.Function
{
    class ExistingFunctionsRemover : IExistingFunctionsRemover
    {
        /// <summary>
        /// The QualifiedName is converted once, through its type converter, into the string form
        /// that is compared with a link's Uaid.
        /// </summary>
        private static readonly string ChannelViewsToChannelUaid = TypeDescriptor.GetConverter(typeof(QualifiedName)).ConvertToString(QualifiedName.ChannelViewsToChannels);

        public void Remove(IAssociationLink channelAssociation, IRepository repository)
        {
            // Takes the first member in the Channel category. Null links or null member lists give
            // null here, and the check below then skips the rest.
            var sourceId = channelAssociation?.AssociationMembers?.FirstOrDefault(link => link.Category == EntityType.Channel);
            if (channelAssociation?.Uaid == ChannelViewsToChannelUaid && sourceId != null)
            {
                IChannelModel channelModel = repository.GetCachedModelById<IChannelModel>(sourceId.IdObject.Id);
                if (channelModel != null)
                {
                    IEnumerable<IFunctionModel> oldFunctionModels = repository.GetAssociatedEntities<IFunctionModel>(channelModel, QualifiedName.Functions);
                    foreach (var functionModel in oldFunctionModels)
                        repository.Delete(functionModel);
                }
            }
        }
    }
}
