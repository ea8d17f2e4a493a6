/*
 * Declares writing one entity's content, given its self URL, to an XmlWriter.
 */
using System;
using System.Xml;
using Selsatia.BaseSystem.Data;

namespace Selsatia.Service.Configuration.Assembler
{
    public interface IAtomContentSerializer
    {
        void Serialize(IEntity entity, Uri selfUrl, XmlWriter writer);
    }
}
