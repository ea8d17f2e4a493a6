/*
 * Describes a change-log document that also carries a settable key and a parameter string.
 */
using Selsatia.Service.Configuration.Xml;

namespace Selsatia.Service.Configuration.Xml.Entity
{
    public interface IChangeLogKeyedDocument : IChangeLogDocument
    {
        string Key { get; set; }

        string Parameter { get; set; }
    }
}
