namespace Selsatia.Sollemex.Core
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using log4net;
    using Universal.Extensions;
    using Universal.Infrastructure;

    /// <summary>
    /// Interpretation class for xml documents
    /// </summary>
    [Serializable]
    public class XmlInterpreter : ConfigurationServiceClient.Contracts.IXmlInterpreter
    {
        /// <summary>
        /// The log
        /// </summary>
        private static readonly ILog Log = Universal.Logging.EnUsLogManager.GetLogger(typeof(XmlInterpreter));

        /// <summary>
        /// Cache for type converters
        /// </summary>
        private static readonly ConcurrentDictionary<Type, System.ComponentModel.TypeConverter> Converters = new ConcurrentDictionary<Type, System.ComponentModel.TypeConverter>();

        /// <summary>
        /// The configuration name space
        /// </summary>
        private static readonly XNamespace SelsatiaNamespace = XmlNamespace.Configuration;
        /// <summary>
        /// xsi:nil attribute name, used to mark nillable elements as empty.
        /// </summary>
        private static readonly XName NilableAttribute = XmlNamespace.XsiNamespace + "nil";

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlInterpreter"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        public XmlInterpreter(XElement element)
        {
            XmlFile = element;
        }

        /// <summary>
        /// Gets the XML file.
        /// </summary>
        /// <value>The XML file.</value>
        public XElement XmlFile { get; }

        /// <summary>
        /// Gets the Xml sub document, which is specified with the nodeNames
        /// </summary>
        /// <param name="nodeNames">
        /// Names of the node.
        /// </param>
        /// <returns>
        /// The <see cref="XElement"/>.
        /// </returns>
        public XElement GetAggregatedNode(params string[] nodeNames)
        {
            XElement seed = XmlFile;

            // Each name is searched among the descendants of the previous match, the current node
            // included; once a step finds nothing the result stays null through the remaining
            // names.
            return nodeNames.Aggregate(
                seed: seed,
                func: (current, name) => current?.DescendantsAndSelf(SelsatiaNamespace + name).FirstOrDefault());
        }

        /// <summary>
        /// Gets the nodes for the given node name
        /// </summary>
        /// <param name="nodeNames">The node names.</param>
        /// <returns>the nodes for the given node name</returns>
        public IEnumerable<XElement> GetNodes(string nodeNames)
        {
            // Unlike GetNode, the root element itself is excluded.
            return XmlFile.Descendants(SelsatiaNamespace + nodeNames);
        }

        /// <summary>
        /// Returns a list created from the value in a node name.
        /// It creates a list using a separating character
        /// </summary>
        /// <param name="xmlNodeName">The xml node tag name.</param>
        /// <param name="seperator">The value that separates different items.</param>
        /// <returns>The list from the node value.</returns>
        public List<string> GetListFromNode(string xmlNodeName, char seperator)
        {
            string list = GetCustomTypeValue<string>(xmlNodeName);
            // Empty items are removed, so "a;;b" with ';' gives ["a","b"], and a missing node
            // gives an empty list.
            return string.IsNullOrEmpty(list) ? new List<string>() : list.Split(new[] { seperator }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// Sets a list in a node name separated by a character
        /// </summary>
        /// <param name="xmlNodeName">The xml node tag name.</param>
        /// <param name="seperator">The character that separates items</param>
        /// <param name="list">The list items</param>
        public void SetListToNode(
            string xmlNodeName,
            char seperator,
            IEnumerable<string> list)
        {
            // A null list throws from string.Join; an empty list writes an empty string into the
            // node.
            SetNode(xmlNodeName, string.Join(seperator.ToString(CultureInfo.InvariantCulture), list));
        }

        /// <summary>
        /// Gets the Xml value from the first node from right to left.
        /// </summary>
        /// <param name="nodeNames">The names of the lowest sub node names.</param>
        /// <returns>
        /// The Xml value from the first node from right to left.
        /// </returns>
        public string GetNodeValue(params string[] nodeNames)
        {
            XElement xmlNode = XmlFile;

            foreach (string nodeName in nodeNames)
            {
                // Searches descendants only, so a name equal to the root is never matched, and a
                // missing step returns an empty string instead of null.
                xmlNode = xmlNode?.Descendants(SelsatiaNamespace + nodeName).FirstOrDefault();
                if (xmlNode == null)
                {
                    return string.Empty;
                }
            }

            return xmlNode.Value;
        }

        /// <summary>
        /// Gets the Xml value from the first node from right to left.
        /// </summary>
        /// <param name="nodeName">The Xml node name.</param>
        /// <returns>
        /// The Xml value from the first node from right to left.
        /// </returns>
        public string GetNodeValue(string nodeName)
        {
            XElement xmlNode = XmlFile;

            // Descendants excludes the root element itself.
            xmlNode = xmlNode.Descendants(SelsatiaNamespace + nodeName).FirstOrDefault();
            if (xmlNode == null)
            {
                return string.Empty;
            }

            return xmlNode.Value;
        }

        /// <summary>
        /// Gets the value of the node with the path from the parent node.
        /// </summary>
        /// <param name="parentNode">
        /// The parent node.
        /// </param>
        /// <param name="nodeNames">
        /// Names of the node.
        /// </param>
        /// <returns>
        /// the value of the node with the path from the parent node
        /// </returns>
        public string GetNodeValueWithParent(string parentNode, params string[] nodeNames)
        {
            return GetNodeValueWithParent(SelsatiaNamespace, parentNode, nodeNames);
        }

        /// <summary>
        /// Gets the value of the node and converts the value from a string to a Object of Type T
        /// </summary>
        /// <typeparam name="T">the type of the object, which should be contain the value of the node </typeparam>
        /// <param name="parentNode">The parent Node.</param>
        /// <param name="nodeNames">the names of the nodes from higher to lower</param>
        /// <returns>
        /// An object of type T which contains the value of the node
        /// </returns>
        public T GetCustomTypeValueWithParent<T>(string parentNode, params string[] nodeNames)
        {
            string nodeValue = GetNodeValueWithParent(SelsatiaNamespace, parentNode, nodeNames);

            // Empty values and failed conversions both return default(T), and failures are only
            // logged.
            object nodeValueAsT = default(T);
            try
            {
                // Unlike GetCustomTypeValue, the converter is looked up on every call and not
                // cached.
                System.ComponentModel.TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
                if (!string.IsNullOrEmpty(nodeValue))
                {
                    nodeValueAsT = converter.ConvertFromInvariantString(nodeValue);
                }
            }
            catch (Exception e)
            {
                Log.Error("error during converting value " + nodeValue, e);
            }

            return (T)nodeValueAsT;
        }

        /// <summary>
        /// Gets the node value collection of parent.
        /// </summary>
        /// <param name="parentNode">
        /// The parent node.
        /// </param>
        /// <param name="nodeName">
        /// Name of the node.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{String}"/>.
        /// </returns>
        /// <remarks> The next node after parentNode produces the collection on the last nodes. Parent node could not be empty.</remarks>
        public IEnumerable<string> GetNodeValueCollectionOfParent(string parentNode, string nodeName)
        {
            var values = new List<string>();

            // The root itself can act as the parent.
            XElement parent = XmlFile.DescendantsAndSelf(SelsatiaNamespace + parentNode).FirstOrDefault();
            if (parent != null)
            {
                values.AddRange(parent.Elements(SelsatiaNamespace + nodeName).Select(entry => entry.Value));
            }

            return values;
        }

        /// <summary>
        /// set a nilable node. The value must be empty to result in an empty node.
        /// </summary>
        /// <param name="nodeName">Name of the node.</param>
        /// <param name="value">The value.</param>
        public void SetNilableNode(string nodeName, string value)
        {
            // SetAttribute adds the xsi:nil attribute when the node does not carry it yet, and
            // updates it otherwise.
            if (string.IsNullOrEmpty(value))
            {
                //XML: <node xsi:nil="true"></node>
                SetAttribute(nodeName, NilableAttribute, XmlConvert.ToString(true));
                // The value is written after the attribute, so a missing node fails before any
                // change.
                SetNode(nodeName, string.Empty);
            }
            else
            {
                //XML: <node xsi:nil="false">value</node>
                SetAttribute(nodeName, NilableAttribute, XmlConvert.ToString(false));
                SetNode(nodeName, value);
            }
        }

        /// <summary>
        /// Sets the value of the first Node with the name nodeName to the given value.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="value">The value.</param>
        public void SetNode(string node, string value)
        {
            // A null value leaves the node untouched; a missing node makes First throw
            // InvalidOperationException.
            if (value != null)
            {
                XmlFile.Descendants(SelsatiaNamespace + node).First().Value = value;
            }
        }

        /// <summary>
        /// Determines whether [has node] [the specified node name].
        /// </summary>
        /// <param name="nodeName">The xml nodename.</param>
        /// <returns>True if node exists in the interpreter</returns>
        public bool HasNode(string nodeName)
        {
            return GetNode(nodeName) != null;
        }

        /// <summary>
        /// Returns the xml node from a nodename.
        /// </summary>
        /// <param name="nodeName">The xml nodename</param>
        /// <returns>XML node</returns>
        public XElement GetNode(string nodeName)
        {
            // DescendantsAndSelf lets the root match, unlike GetNodeValue and SetNode.
            return XmlFile.DescendantsAndSelf(SelsatiaNamespace + nodeName).FirstOrDefault();
        }

        /// <summary>
        /// Sets the node value as date time as Utc.
        /// </summary>
        /// <param name="nodeName">Name of the node</param>
        /// <param name="dateTime">the dateTime</param>
        public void SetNodeAsDateTime(string nodeName, DateTime? dateTime)
        {
            if (dateTime.HasValue)
            {
                // A null dateTime leaves the node unchanged; XmlConvert writes UTC with a "Z"
                // suffix.
                SetNode(nodeName, XmlConvert.ToString(dateTime.Value, XmlDateTimeSerializationMode.Utc));
            }
        }

        /// <summary>
        /// Gets the node value and converts the value from a string to a Object of Type T
        /// </summary>
        /// <typeparam name="T">the type of the object, which should be contain the value of the node </typeparam>
        /// <param name="nodeName">Name of the node.</param>
        /// <returns>An object of type T which contains the value of the node</returns>
        public T GetCustomTypeValue<T>(string nodeName)
        {
            object nodeValueAsT = default(T);

            try
            {
                string nodeValue = GetNodeValue(nodeName);
                if (!string.IsNullOrEmpty(nodeValue))
                {
                    // The first converter cached for a type is reused on all later calls.
                    System.ComponentModel.TypeConverter converter = Converters.GetOrAdd(typeof(T), TypeDescriptor.GetConverter(typeof(T)));
                    nodeValueAsT = converter.ConvertFromInvariantString(nodeValue);
                }
            }
            catch (Exception e)
            {
                Log.Error("Error during get value from node " + nodeName + ".", e);
            }

            // Empty values, missing nodes and failed conversions return default(T) and never
            // throw.
            return (T)nodeValueAsT;
        }

        /// <summary>
        /// Sets the node value from a object of type T as a string.
        /// </summary>
        /// <typeparam name="T">the type of the custom type</typeparam>
        /// <param name="nodeName">Name of the node.</param>
        /// <param name="customTypeValue">the object of type T, which should set into the value</param>
        public void SetCustomTypeNode<T>(string nodeName, T customTypeValue)
        {
            // Conversion uses invariant culture to match the invariant parsing in
            // GetCustomTypeValue.
            string nodeValue = TypeDescriptor.GetConverter(typeof(T)).ConvertToInvariantString(customTypeValue);
            SetNode(nodeName, nodeValue);
        }

        /// <summary>
        /// Sets the node value for custom types.
        /// </summary>
        /// <param name="name">the name of the node</param>
        /// <param name="value">the value to write.</param>
        public void SetGenericNode(string name, object value)
        {
            if (value != null)
            {
                SetNode(name, ConvertToTarget(value));
            }
        }

        /// <summary>
        /// Sets the subdocument at the end of this xml document.
        /// </summary>
        /// <param name="nodeName">The name of the subdocument.</param>
        /// <param name="content">The content of the subdocument.</param>
        public void SetNodeElements(string nodeName, IEnumerable<XElement> content)
        {
            // Throws NullReferenceException if the node is missing; the existing children are
            // removed before the new content is appended.
            XElement node = GetNode(nodeName);
            node.RemoveNodes();
            content.Foreach(node.Add);
        }

        /// <summary>
        /// Gets the attribute value.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <returns>the value for attribute or empty string.</returns>
        public string GetAttributeValue(string attributeName)
        {
            // The cast yields null, not an empty string, when the attribute is absent.
            return (string)XmlFile.Attribute(attributeName);
        }

        /// <summary>
        /// Adds the node.
        /// </summary>
        /// <param name="parentNodeName">Name of the parent node.</param>
        /// <param name="childNodeName">Name of the child node.</param>
        /// <param name="value">The value.</param>
        public void AddNode(string parentNodeName, string childNodeName, string value = null)
        {
            XElement parentNode = GetNode(parentNodeName);
            // A null value creates an empty child element.
            parentNode.Add(new XElement(SelsatiaNamespace + childNodeName, value));
        }

        /// <summary>
        /// renames a node.
        /// </summary>
        /// <param name="nodeName">name of the node</param>
        /// <param name="newName">the new name of the node</param>
        public void RenameNode(string nodeName, string newName)
        {
            XElement parentNode = GetNode(nodeName);
            parentNode.Name = SelsatiaNamespace + newName;
        }

        /// <summary>
        /// Gets the value of the node with the path from the parent node.
        /// </summary>
        /// <param name="ns">The namespace.</param>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="nodeNames">The node names.</param>
        /// <returns>
        /// the value of the node
        /// </returns>
        private string GetNodeValueWithParent(XNamespace ns, string parentNode, params string[] nodeNames)
        {
            // Unlike the public path lookups, a missing parent throws InvalidOperationException,
            // while a missing child step gives an empty string.
            XElement seed = XmlFile.DescendantsAndSelf(ns + parentNode).First();

            return nodeNames.Aggregate(
                       seed: seed,
                       func: (current, nodeName) => current?.Elements(ns + nodeName).FirstOrDefault())?.Value ?? string.Empty;
        }

        /// <summary>
        /// Sets the value of an attribute.
        /// </summary>
        /// <param name="nodeName">the name of the node</param>
        /// <param name="attribute">the name of the attribute</param>
        /// <param name="value">the value of the attribute</param>
        private void SetAttribute(string nodeName, XName attribute, string value)
        {
            // The node must exist, otherwise First throws; a missing attribute is added.
            GetNodes(nodeName).First().SetAttributeValue(attribute, value);
        }

        /// <summary>
        /// Converts basic types to their string representation in the xml structure.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The string representation.</returns>
        private string ConvertToTarget(object value)
        {
            // Guid, DateTime and the numeric types use XmlConvert to get culture-independent XML
            // schema text, where value.ToString would follow the current culture.
            if (value is Guid)
            {
                return XmlConvert.ToString((Guid)value);
            }

            if (value is DateTimeOffset)
            {
                var offset = (DateTimeOffset)value;
                // The offset is normalised to UTC first, so +02:00 at 12:00 is written as 10:00
                // +00:00.
                return TypeDescriptor.GetConverter(typeof(DateTimeOffset)).ConvertToInvariantString(offset.ToUniversalTime());
            }

            if (value is DateTime)
            {
                // A DateTime of Unspecified kind is treated as local time by ToUniversalTime
                // before it is written with "Z".
                return XmlConvert.ToString(((DateTime)value).ToUniversalTime(), XmlDateTimeSerializationMode.Utc);
            }

            if (value is TimeSpan)
            {
                var time = (TimeSpan)value;
                return TypeDescriptor.GetConverter(typeof(TimeSpan)).ConvertToInvariantString(time);
            }

            if (value is double)
            {
                return XmlConvert.ToString((double)value);
            }

            if (value is float)
            {
                return XmlConvert.ToString((float)value);
            }

            if (value is ulong)
            {
                return XmlConvert.ToString((ulong)value);
            }

            if (value is uint)
            {
                return XmlConvert.ToString((uint)value);
            }

            if (value is ushort)
            {
                return XmlConvert.ToString((ushort)value);
            }

            if (value is byte)
            {
                return XmlConvert.ToString((byte)value);
            }

            if (value is long)
            {
                return XmlConvert.ToString((long)value);
            }

            if (value is int)
            {
                return XmlConvert.ToString((int)value);
            }

            if (value is short)
            {
                return XmlConvert.ToString((short)value);
            }

            if (value is sbyte)
            {
                return XmlConvert.ToString((sbyte)value);
            }

            if (value is decimal)
            {
                return XmlConvert.ToString((decimal)value);
            }

            if (value is char)
            {
                return XmlConvert.ToString((char)value);
            }

            if (value is bool)
            {
                return XmlConvert.ToString((bool)value);
            }

            // Any other type falls back to ToString, which may depend on the current culture.
            return value.ToString();
        }
    }
}
