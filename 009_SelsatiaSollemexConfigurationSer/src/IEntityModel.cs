/*
 * Base entity model contract: an id, an observable entity name, plus a read-only author and
 * created and modified timestamps.
 */
using System;
using System.ComponentModel;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IEntityModel : IServiceObject, INotifyPropertyChanged, INamedEntity
    {
        string Author { get; }

        DateTime Created { get; }
        DateTime LastModified { get; }
    }
}
