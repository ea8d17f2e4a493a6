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
                // Removable items report AssociationRemoved; all others report
                // AssociationCompared.
                if (this.Removable)
                {
                    return OperationType.AssociationRemoved;
                }

                return OperationType.AssociationCompared;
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
