/*
 * Fluent builder contract: set name and subtype, call Create, then read the ID and full URI.
 */
using Selsatia.BaseSystem.Url;

namespace Selsatia.Service.Configuration.Handler.Operations.Builder
{
    public interface ITypedElementCreator
    {
        string ID { get; }

        RestUri FullUri { get; }

        void Create();

        ITypedElementCreator WithName(string name);

        ITypedElementCreator WithSubtype(string subtype);
    }
}
