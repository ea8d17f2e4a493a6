/*
 * Contract pairing a predicate that selects service objects with an action taking an object and a
 * read-only collection, plus Notify and Execute.
 */
using System;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache
{
    public interface INewServiceObjectSubscriber
    {
        Predicate<IServiceObject> SubcribedFor { get; set; }

        Action<IServiceObject, IServiceObjectReadOnlyCollection> Action { get; set; }

        void Notify(IServiceObject serviceObject);

        void Execute();
    }
}
