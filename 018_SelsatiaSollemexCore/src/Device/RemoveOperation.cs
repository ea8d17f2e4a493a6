/*
 * Marks an entity, the entities below it and their associations as merge actions to ignore. These
 * go into the patch result bag named ComponentArrivingOnTarget. The entity itself and its
 * associations are recorded first, then each child from the retriever's subtree together with its
 * associations. If the retriever resolves to null, only the entity's own file name is recorded.
 * Nothing in this class removes duplicate file names.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Device
{
    internal class RemoveOperation : IDeviceRepositoryRemoveOperation
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(RemoveOperation));

        private readonly IPatchResult result;

        private readonly Lazy<IEntityRetriever> entityRetriever;

        public RemoveOperation(IPatchResultBag resultBag, IRuntimeScope scope)
        {
            result = resultBag.GetBag(PatchResultBagName.ComponentArrivingOnTarget);
            // Resolution waits until the retriever is first needed, and the Lazy keeps that
            // result, including null, for the rest of this operation's life.
            entityRetriever = new Lazy<IEntityRetriever>(scope.Resolve<IEntityRetriever>);
        }

        public void Execute(IXmlEntry entity)
        {
            RemoveChannelview(entity);
        }

        private void RemoveChannelview(IXmlEntry entity)
        {
            result.AddMergeActionsToIgnore(entity.FileName);
            RemoveAssociations(entity);
            RemoveDatapointviews(entity);
        }

        private void RemoveDatapointviews(IXmlEntry entity)
        {
            IEntityRetriever entityRetriever = this.entityRetriever.Value;
            if (entityRetriever == null)
            {
                return;
            }
            entityRetriever.GetSubTreeOf(entity).ForEach(delegate (IEntry child)
            {
                this.result.AddMergeActionsToIgnore(child.FileName);
                this.RemoveAssociations(child);
            });
        }

        private void RemoveAssociations(IEntry entity)
        {
            IEntityRetriever entityRetriever = this.entityRetriever.Value;
            if (entityRetriever != null)
            {
                entityRetriever.GetAssociationsAssociatedWith(entity).ForEach(IgnoreAssociation);
            }
        }

        private void IgnoreAssociation(IAssocEntry associatedEntity)
        {
            // Logs the association being skipped before it goes on the ignore list.
            Log.Debug($"HASHING: Adding '{associatedEntity}' to ignore list");
            this.result.AddMergeActionsToIgnore(associatedEntity.FileName);
        }
    }
}
