/*
 * Holds an association link, the URI to send it to and its operation type, which defaults to
 * UpdateAssociationLink. ModelHasChanges always returns true, so such items are always committed.
 * The constructor does not set Model.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository.BatchItems
{
    public class AssociationLinkBatchItem : IAssociationLinkBatchItem
    {
        public AssociationLinkBatchItem(IAssociationLink association, string batchUri, OperationType operationType = OperationType.UpdateAssociationLink)
        {
            this.AssociationLink = association;
            this.BatchUri = batchUri;
            this.OperationType = operationType;
        }

        public IAssociationLink AssociationLink { get; }

        public IServiceObject Model { get; set; }

        public OperationType OperationType { get; }

        public string BatchUri { get; set; }
        public bool ModelHasChanges()
        {
            return true;
        }
    }
}
