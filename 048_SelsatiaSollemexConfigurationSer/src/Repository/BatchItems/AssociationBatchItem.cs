using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository.BatchItems
{
    /// <summary>
    /// Batch entry for an association between service objects. Removable picks the operation
    /// reported to the batch.
    /// </summary>
    public class AssociationBatchItem : IBatchItem
    {
        public AssociationBatchItem(bool removable)
        {
            this.Removable = removable;
        }

        public bool Removable { get; internal set; }

        public IServiceObject Model { get; set; }

        public OperationType OperationType
        {
            get
            {
                // Removable items report CreateAssociation; all others report
                // CreateFixedAssociation.
                if (this.Removable)
                {
                    return OperationType.CreateAssociation;
                }

                return OperationType.CreateFixedAssociation;
            }
        }

        public string SortIndex { get; internal set; }

        public string BatchUri { get; set; }
        public bool ModelHasChanges()
        {
            // always commit association batch items to ensure that associations between two serviceObjects are always part of a transaction.
            return true;
        }
    }
}
