/*
 * One file inside a commissioning archive, exposed as an XML document and a stream together with
 * its key, entity type, kind flags and id. It can be hashed, updated, edited element by element,
 * and saved.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IEntry
    {
        string FileName { get; }

        /// <summary>
        /// Gets the XML document - must not be null
        /// </summary>
        XElement Document { get; }
        Stream Stream { get; }
        IKey Key { get; }
        EntityType EntityType { get; }
        bool IsEntity { get; }
        bool IsBinaryFile { get; }
        bool IsAssociation { get; }
        IIdObject IdObject { get; }
        /// <summary>
        /// Two forms of the qualified name, a string and the QualifiedName type; GetQualifiedName
        /// is a property despite its prefix.
        /// </summary>
        string QualifiedName { get; }
        QualifiedName GetQualifiedName { get; }

        byte[] GetHash();
        void Update(XElement xml);
        void SetElementValue(string name, Object value);
        string GetElementValue(string name);
        void Save();
    }
}
