/*
 * Contract for writing Atom XML to an XmlWriter at three levels: a root document, a feed of
 * entities with an atom id, and a single entry.
 */
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Url;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Selsatia.Service.Configuration.Assembler
{
    public interface IAtomAssembler2
    {
        void SerializeRoot(Uri selfUrl, XmlWriter writer);

        void SerializeFeed(string atomId, IEnumerable<IEntity> entities, Uri selfUrl, Access access, XmlWriter writer);

        void SerializeEntry(IEntity entity, RestUri selfUrl, Access access, XmlWriter writer);
    }
}
