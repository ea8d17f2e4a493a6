/*
 * A service object exposing an entity Uri and id, a class-constrained generic template getter, and
 * serialization to XElement.
 */
using System;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    public interface ISerializableExportTemplate : IServiceObject
    {
        Uri EntityUrl { get; }
        string EntityId { get; }

        T GetTemplate<T>() where T : class;
        XElement Serialize();
    }
}
