using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IDataPointReferenceWithValue : INotifyPropertyChanged, INotifyChangedEventDeferred
    {
        string EntityId { get; set; }
        string Value { get; set; }

        /// <summary>
        ///The urn of the associated datapoint modelref; not part of the gds service!
        /// </summary>
        string Urn { get; set; }
    }
}
