/*
 * Extends an observable service object with property-change notification, a read-only author and
 * timestamps, and a settable entity name.
 */
using System;
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces
{
    public interface IEntityModel : IObservableServiceObject, INotifyPropertyChanged
    {
        string Author { get; }
        DateTime Created { get; }

        DateTime LastModified { get; }

        string EntityName { get; set; }
    }
}
