/*
 * An entry backed by an XElement, offering typed element values, parameter and node lookups, child
 * collection URIs and an href. Content can also be cloned from another entry.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Interfaces.Import
{
    /// <summary>
    /// Entspricht einem entry-Tag in einer Codefuehrung
    /// </summary>
    public interface IXmlEntry : IEntry
    {
        XElement Content
        {
            get;
        }

        /// <summary>
        /// The generic pair writes and reads a named child element's value as TValue.
        /// </summary>
        void SetElementValue<TValue>(string nodeName, TValue value);

        TValue GetElementValue<TValue>(string nodeName);

        IEnumerable<XElement> GetParameters(string typeName = null);

        IEnumerable<XElement> GetDataPointParameters();

        XElement GetNode(string nodeName);

        IEnumerable<XElement> GetNodes(string nodeName);

        string GetChildCollectionUri(QualifiedName childCollection);

        string GetHref();

        void CloneContentFrom(IXmlEntry conflictingChannel);
    }
}
