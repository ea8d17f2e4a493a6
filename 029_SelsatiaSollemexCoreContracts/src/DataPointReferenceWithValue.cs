/*
 * Holds an entity id, a value and a urn as strings, each read and written through the Get and Set
 * helpers inherited from DeferredModelEventsBase instead of backing fields.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.Core.Contracts
{
    public class DataPointReferenceWithValue : DeferredModelEventsBase, IDataPointReferenceWithValue
    {
        public string EntityId { get => Get<string>(); set => Set(value); }

        public string Value { get => Get<string>(); set => Set(value); }

        public string Urn { get => Get<string>(); set => Set(value); }
    }
}
