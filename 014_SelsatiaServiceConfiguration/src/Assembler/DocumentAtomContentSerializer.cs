using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Document;
using System;
using System.Xml;
using XmlEntity = Selsatia.BaseSystem.Data.Document.XmlEntity;

namespace Selsatia.Service.Configuration.Assembler
{
    public class DocumentAtomContentSerializer : IAtomContentSerializer
    {
        /// <summary>
        /// Serializes the entity as raw xml by parsing the raw content string as xml and writing it to the passed writer.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="selfUrl"></param>
        /// <param name="writer"></param>
        public void Serialize(IEntity entity, Uri selfUrl, XmlWriter writer)
        {
            // The cast fails with InvalidCastException for any entity that is not an XmlEntity.
            var xmlEntity = (XmlEntity)entity;
            // Parsing rather than writing the string raw means malformed content throws here,
            // before anything reaches the writer.
            System.Xml.Linq.XElement element = System.Xml.Linq.XElement.Parse(xmlEntity.Content);
            element.WriteTo(writer);
        }
    }
}
