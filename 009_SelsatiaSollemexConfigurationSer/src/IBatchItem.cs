/*
 * One queued change: the model it concerns, its operation type, the URI used in the batch, and
 * whether the model has changes.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IBatchItem
    {
        IServiceObject Model { get; set; }

        OperationType OperationType { get; }
        string BatchUri { get; set; }

        bool ModelHasChanges();
    }
}
