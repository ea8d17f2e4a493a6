/*
 * Contract for reading and editing the XML element held in XmlFile. Getters take a node name, a
 * parent name, or several names passed as params. Setters write plain, nilable, date-time,
 * custom-typed or generic values, and further methods add, remove, rename or test for nodes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces
{
    public interface IXmlInterpreter
    {
        XElement XmlFile { get; set; }

        EntityType EntityType { get; }

        XAttribute GetUri();

        XElement GetElementFromElement(XElement element, string name);

        IEnumerable<XElement> GetElements(string nodeName, string attributeName);

        IEnumerable<XElement> GetAssociations(string nodeName, string attributeName);

        XElement GetAggregatedNode(params string[] nodeNames);

        IEnumerable<XElement> GetNodes(string nodeNames);

        string GetNodeValue(params string[] nodeNames);

        XElement GetNodeWithParent(string parentName, params string[] nodeNames);

        void SetNode(string node, string value);

        void SetNodeWithParent(string parent, string node, string value);

        void InsertNodeInsideOfParent(string parent, string node, params string[] values);

        string GetNodeValueWithParent(string parentNode, params string[] nodeNames);

        IEnumerable<string> GetNodeValueCollectionOfParent(string parentNode, string nodeName);

        void SetNilableNode(string nodeName, string value);

        void RemoveNodesInsedeOfParent(string node);

        /// <summary>
        /// The plural form adds one child per value under the named parent, and the next method is
        /// the single-value form.
        /// </summary>
        void AddNodesWithValues(string parentNodeName, string childNodeName, IEnumerable<string> values);

        void AddNodeWithValue(string parentNodeName, string childNodeName, string value);

        bool HasNode(string nodeName);

        XElement GetNode(string nodeName);

        /// <summary>
        /// Takes a nullable DateTime, so callers may pass null.
        /// </summary>
        void SetNodeAsDateTime(string nodeName, DateTime? dateTime);

        /// <summary>
        /// Paired with SetCustomTypeNode to read and write a node as the caller's type T.
        /// </summary>
        T GetCustomTypeValue<T>(string nodeName);

        void SetCustomTypeNode<T>(string nodeName, T customTypeValue);

        void SetGenericNode(string name, object value);

        void RenameNode(string nodeName, string newName);
    }
}
