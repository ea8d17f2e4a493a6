using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// Interface to be used for all XML Interpreters.
    /// </summary>
    public interface IXmlInterpreter
    {
        /// <summary>
        /// XmlFile; This XML file contains the project data assigned to the XML Interpreter.
        /// </summary>
        XElement XmlFile { get; }

        /// <summary>
        /// Returns a single node, which contains all nodes given by the parameter.
        /// </summary>
        /// <param name="nodeNames">Collection of node names.</param>
        /// <returns>The XML node assigned to given node collection.</returns>
        XElement GetAggregatedNode(params string[] nodeNames);

        /// <summary>
        /// Returns a collection of XNodes, described by node names.
        /// </summary>
        /// <param name="nodeNames">The names of the nodes to be returned.</param>
        /// <returns>Returns a collection of XNodes, described by node names.</returns>
        IEnumerable<XElement> GetNodes(string nodeNames);

        /// <summary>
        /// Returns a string list where every element is separated by ','
        /// </summary>
        /// <param name="xmlNodeName">The name of the node.</param>
        /// <param name="seperator">The seperator character.</param>
        /// <returns>Returns a string list where every element is separated by ','</returns>
        List<string> GetListFromNode(string xmlNodeName, char seperator);

        /// <summary>
        /// Adds the list of values as child content of the passed node.
        /// All elements already present in the node are deleted first.
        /// </summary>
        /// <param name="xmlNodeName">The parent node name.</param>
        /// <param name="seperator">The seperator character.</param>
        /// <param name="list">The list of values.</param>
        void SetListToNode(string xmlNodeName, char seperator, IEnumerable<string> list);

        /// <summary>
        /// Gets the string value of the specified node.
        /// </summary>
        /// <param name="nodeNames">A collection of node names </param>
        /// <returns>The string value of the node</returns>
        string GetNodeValue(params string[] nodeNames);

        /// <summary>
        /// Gets the string value of the specified node.
        /// </summary>
        /// <param name="nodeName">Name of the node</param>
        /// <returns>The string value of the node</returns>
        string GetNodeValue(string nodeName);

        /// <summary>
        /// Gets the string value of a child node of the specified node.
        /// </summary>
        /// <typeparam name="T">Node type</typeparam>
        /// <param name="parentName">Name of the parent node</param>
        /// <param name="nodeNames">List of node names</param>
        /// <returns>The string value of the child node</returns>
        T GetCustomTypeValueWithParent<T>(string parentName, params string[] nodeNames);

        /// <summary>
        /// Sets the node with a new value
        /// </summary>
        /// <param name="node">The node xpath expression</param>
        /// <param name="value">The value that should be set</param>
        void SetNode(string node, string value);

        /// <summary>
        /// Gets the string value of the specified node.
        /// </summary>
        /// <param name="parentNode">parent node name</param>
        /// <param name="nodeNames">Node hierarchy</param>
        /// <returns>The string value of the node</returns>
        string GetNodeValueWithParent(string parentNode, params string[] nodeNames);

        /// <summary>
        /// Returns a list of values from a collection of nodes which share the same parent.
        /// </summary>
        /// <param name="parentNode">parent node</param>
        /// <param name="nodeName">Node name</param>
        /// <returns>A collection of values, from a collection of nodes which share the same parent</returns>
        IEnumerable<string> GetNodeValueCollectionOfParent(string parentNode, string nodeName);

        /// <summary>
        /// Sets a Node and Nilable Node
        /// </summary>
        /// <param name="nodeName">Node name</param>
        /// <param name="value">Value</param>
        void SetNilableNode(string nodeName, string value);

        /// <summary>
        /// Adds a node to the specified parent node
        /// </summary>
        /// <param name="parentNodeName">Parent node name</param>
        /// <param name="childNodeName">Child node name</param>
        /// <param name="value">Value</param>
        void AddNode(string parentNodeName, string childNodeName, string value = null);

        /// <summary>
        /// Checks if a given node exists in the file
        /// </summary>
        /// <param name="nodeName">name of the node</param>
        /// <returns>Returns true, if the node is present; otherwise false</returns>
        bool HasNode(string nodeName);

        /// <summary>
        /// Gets the XElement specified by the node name
        /// </summary>
        /// <param name="nodeName">Name of the node</param>
        /// <returns>The requested XElement in given file</returns>
        XElement GetNode(string nodeName);

        /// <summary>
        /// Sets the node value interpreted as a date
        /// </summary>
        /// <param name="nodeName">Name of the node</param>
        /// <param name="dateTime">DateTime object to set</param>
        void SetNodeAsDateTime(string nodeName, DateTime? dateTime);

        /// <summary>
        /// Gets node value of type T: This is intended for the usage of TypeCode enumerations.
        /// </summary>
        /// <typeparam name="T">Type of the enumeration</typeparam>
        /// <param name="nodeName">Name of the node</param>
        /// <returns>Returns the converted enumaration node value.</returns>
        T GetCustomTypeValue<T>(string nodeName);

        /// <summary>
        /// Sets a node with a custom type value
        /// </summary>
        /// <typeparam name="T">Custom node type</typeparam>
        /// <param name="nodeName">Node name that should be set</param>
        /// <param name="customTypeValue">Value object</param>
        void SetCustomTypeNode<T>(string nodeName, T customTypeValue);

        /// <summary>
        /// Sets a node with an generic type value.
        /// NOTE: The given value object MUST implement the method "ToString()"!
        /// </summary>
        /// <param name="name">Node name that should be set</param>
        /// <param name="value">Value object</param>
        void SetGenericNode(string name, object value);

        /// <summary>
        /// Renames an existing node
        /// </summary>
        /// <param name="nodeName">Currently used node name</param>
        /// <param name="newName">Node name that should be set</param>
        void RenameNode(string nodeName, string newName);

        /// <summary>
        /// Sets the given element-collection as children of the given node
        /// </summary>
        /// <param name="nodeName">Name of the node that should get replaced</param>
        /// <param name="content">Children of the node</param>
        void SetNodeElements(string nodeName, IEnumerable<XElement> content);

        /// <summary>
        /// Gets the attribute value of the specified node.
        /// </summary>
        /// <param name="attributeName">Name of the attribute node</param>
        /// <returns>The string value of the attribute node</returns>
        string GetAttributeValue(string attributeName);
    }
}
