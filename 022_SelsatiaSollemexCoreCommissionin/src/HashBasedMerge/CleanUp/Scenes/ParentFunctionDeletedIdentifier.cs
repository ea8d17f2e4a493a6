/*
 * Tells whether the datapoint referenced by an XML element belongs to a channel whose parent
 * function the merge will delete. It follows datapoint, parent channel and associated function
 * through the repository, then builds a key for that function and checks its merge action. Any
 * missing link along the way yields false.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.Scenes
{
    using System.Linq;
    using System.Xml.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Commissioning;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Universal.Interfaces;

    internal class ParentFunctionDeletedIdentifier : IParentFunctionDeletedIdentifier
    {
        private readonly IRepository repository;
        private readonly IMergeActionReadonlyList mergeActionReadonlyList;
        private readonly IKeyFactory keyFactory;

        public ParentFunctionDeletedIdentifier(
            IRuntimeScope scope,
            IKeyFactory keyFactory)
        {
            this.keyFactory = keyFactory;
            this.repository = scope.Resolve<IRepository>();
            this.mergeActionReadonlyList = scope.Resolve<IMergeActionReadonlyList>();
        }

        public bool ParentFunctionDeleted(XElement datapointElement)
        {
            var datapointId = datapointElement.Attribute(XmlConstants.EntityId)?.Value;
            var datapoint = this.repository.GetCachedModelById<IDeviceDataPointModel>(datapointId);

            if (datapoint == null)
            {
                return false;
            }
            
            var channel = this.repository.GetParent<IChannelModel>(datapoint);
            if (channel == null)
            {
                return false;
            }

            // Uses the ChannelviewToChannel association from the channel side and takes only the
            // first function found.
            var parentFunctionModel = this.repository.GetAssociatedEntities<IFunctionModel>(channel, QualifiedNames.Associations.ChannelviewToChannel).FirstOrDefault();

            if (parentFunctionModel == null)
            {
                return false;
            }

            // The key is built from the function model's Id so that it can be looked up in the
            // merge-action list, which is indexed by key.
            var key = this.keyFactory.Create(parentFunctionModel?.Id);

            var entityMergeAction = this.mergeActionReadonlyList[key];

            if (entityMergeAction == null)
            {
                return false;
            }

            // Only DeleteEntity counts; an Update or AddEntity action on the function gives false.
            return entityMergeAction.ActionType == ActionType.DeleteEntity;
        }
    }
}
