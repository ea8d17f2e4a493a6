/*
 * Describes an Atom feed that also carries a change-log key and a change-log parameter string.
 */
using Selsatia.BaseSystem.Atom;

namespace Selsatia.Service.Configuration.Xml.Atom
{
    public interface IAtomBatchFeed : IAtomFeed
    {
        string ChangeLogKey { get; }

        string ChangeLogParameter { get; }
    }
}
