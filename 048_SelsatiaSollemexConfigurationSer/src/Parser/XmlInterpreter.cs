/*
 * Reads and writes text values in an XElement tree held in one field and exposed as XmlFile. Most
 * lookups use element names in the configuration namespace and take the first match in document
 * order. A missing node usually gives null, an empty string or no change, but several members
 * throw instead. Add methods create children under a parent found through GetAggregatedNode.
 * Values become text through XmlConvert or TypeDescriptor converters in invariant culture. Most
 * members dereference XmlFile, so it must be set through the constructor or the property before
 * use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Exceptions;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Parser
{
    [Serializable]
    public class XmlInterpreter : IXmlInterpreter
    {
        /// <summary>
        /// Stores the given element as the tree to query. The parameterless constructor leaves
        /// XmlFile null until it is assigned.
        /// </summary>
        public XmlInterpreter(XElement element)
        {
            this.element = element;
        }

        public XmlInterpreter()
        {
        }

        /// <summary>
        /// Every query and edit starts from this element. The reference is stored as given, so
        /// edits change the caller's tree, and assigning a new element redirects all later calls.
        /// </summary>
        public XElement XmlFile
        {
            get
            {
                return element;
            }
            set
            {
                element = value;
            }
        }

        public EntityType EntityType{ get; private set; }

        /// <summary>
        /// Uses the default namespace of the given element rather than the configuration namespace,
        /// and looks only at its direct children.
        /// </summary>
        public XElement GetElementFromElement(XElement xmlElement, string name)
        {
            var ns = xmlElement.GetDefaultNamespace();
            var result = xmlElement.Element(ns + name);
            return result;
        }

        public XElement GetAggregatedNode(params string[] nodeNames)
        {
            return GetNode(selsatiaNamespace, nodeNames);
        }

        /// <summary>
        /// Walks the names as a path in which each step takes the first match among the previous
        /// match and its descendants. A name therefore need not be a direct child, and the first
        /// step may match XmlFile itself. The one-slot array lets the lazy Where filter see each
        /// update: once a step finds nothing the slot is null and the remaining names are skipped,
        /// so the result is null. For
        /// &lt;root&gt;&lt;x&gt;&lt;a&gt;&lt;b/&gt;&lt;/a&gt;&lt;/x&gt;&lt;/root&gt;, the path "a",
        /// "b" gives b. With no names, XmlFile is returned.
        /// </summary>
        public XElement GetNode(XNamespace ns, params string[] nodeNames)
        {
            var result = new[] { XmlFile };
            foreach (var name in nodeNames.Where(name => result[0] != null))
            {
                var first = result.First();
                if (first != null)
                {
                    result[0] = first.DescendantsAndSelf(ns + name).FirstOrDefault();
                }
            }
            return result.First();
        }

        public IEnumerable<XElement> GetNodes(string nodeNames)
        {
            return GetNodes(selsatiaNamespace, nodeNames);
        }

        /// <summary>
        /// Searches descendants only, not XmlFile itself. The sequence is lazy, so it reflects the
        /// tree at the time it is enumerated.
        /// </summary>
        public IEnumerable<XElement> GetNodes(XNamespace ns, string nodeNames)
        {
            var result = XmlFile.Descendants(ns + nodeNames);
            return result;
        }

        /// <summary>
        /// The parent is the first match among XmlFile and its descendants. Each following name
        /// must then be a direct child of the previous step.
        /// </summary>
        public XElement GetNodeWithParent(XNamespace ns, string parentName, params string[] nodeNames)
        {
            var parrent = XmlFile.DescendantsAndSelf(ns + parentName).FirstOrDefault();
            if (parrent == null)
            {
                return null;
            }
            return nodeNames.Aggregate(parrent, (current, nodeName) => current.Elements(ns + nodeName).FirstOrDefault());
        }

        /// <summary>
        /// The node must exist. The result is null when the match has no parent.
        /// </summary>
        public XElement GetParent(string propertyName)
        {
            var node = GetNode(propertyName);
            return node.Parent;
        }

        public XElement GetNodeWithParent(string parentName, params string[] nodeNames)
        {
            return GetNodeWithParent(selsatiaNamespace, parentName, nodeNames);
        }

        /// <summary>
        /// Unlike GetNode, each step searches only below the current element, so the first name can
        /// never match XmlFile itself. Any step that finds nothing returns string.Empty. Value
        /// joins the text of all descendants of the final element.
        /// </summary>
        public string GetNodeValue(XNamespace ns, params string[] nodeNames)
        {
            var element = XmlFile;
            foreach (var name in nodeNames)
            {
                if (element != null)
                {
                    element = element.Descendants(ns + name).FirstOrDefault();
                }
                if (element == null)
                {
                    return string.Empty;
                }
            }
            return element.Value;
        }

        public string GetNodeValue(params string[] nodeNames)
        {
            return GetNodeValue(selsatiaNamespace, nodeNames);
        }

        public string GetNodeValueWithParent(string parentNode, params string[] nodeNames)
        {
            return GetNodeValueWithParent(selsatiaNamespace, parentNode, nodeNames);
        }

        /// <summary>
        /// An empty string stands for a missing parent, a missing child and an empty child alike.
        /// </summary>
        public string GetNodeValueWithParent(XNamespace ns, string parentNode, params string[] nodeNames)
        {
            var element = GetNodeWithParent(ns, parentNode, nodeNames);
            if (element == null)
            {
                return string.Empty;
            }
            return element.Value;
        }

        public IEnumerable<string> GetNodeValueCollectionOfParent(string parentNode, string nodeName)
        {
            return GetNodeValueCollectionOfParent(selsatiaNamespace, parentNode, nodeName);
        }

        /// <summary>
        /// Takes only direct children of the first matching parent. The list is filled at once, so
        /// later edits to the tree do not change it.
        /// </summary>
        public IEnumerable<string> GetNodeValueCollectionOfParent(XNamespace ns, string parentNode, string nodeName)
        {
            var result = new List<string>();
            var parentElement = XmlFile.DescendantsAndSelf(ns + parentNode).FirstOrDefault();
            if (parentElement != null)
            {
                result.AddRange(parentElement.Elements(ns + nodeName).Select(entry => entry.Value));
            }
            return result;
        }

        /// <summary>
        /// Empty or null values are written as xsi:nil="true" with empty text. The node must exist,
        /// or SetAttribute throws; a missing nil attribute is added.
        /// </summary>
        public void SetNilableNode(string nodeName, string value)
        {
            // The attribute is set first because SetAttribute throws on a missing node, so SetNode
            // never runs in that case. Both calls find the same first descendant. XmlConvert
            // writes lowercase "true" or "false".
            if (string.IsNullOrEmpty(value))
            {
                SetAttribute(nodeName, nilableAttribute, XmlConvert.ToString(true));
                SetNode(nodeName, string.Empty);
            }
            else
            {
                SetAttribute(nodeName, nilableAttribute, XmlConvert.ToString(false));
                SetNode(nodeName, value);
            }
        }

        /// <summary>
        /// Looks only at direct children of XmlFile, in its default namespace rather than the
        /// configuration namespace.
        /// </summary>
        public XElement GetElement(string name)
        {
            var ns = XmlFile.GetDefaultNamespace();
            var result = XmlFile.Element(ns + name);
            return result;
        }

        public IEnumerable<XElement> GetElements(string nodeName, string attributeName)
        {
            var ns = XmlFile.GetDefaultNamespace();
            var entriesWithAttributes = XmlFile
                .Elements(ns + nodeName)
                .Where(xe => xe.Attribute(attributeName) != null);
            return entriesWithAttributes;
        }

        public bool HasNodeWithAttribute(string nodeName, string attributeName)
        {
            var elements = GetElements(nodeName, attributeName);
            return elements.Any();
        }

        /// <summary>
        /// Like GetElements, but also requires a "type" attribute equal to the associations media
        /// type. The sequence is lazy.
        /// </summary>
        public IEnumerable<XElement> GetAssociations(string nodeName, string attributeName)
        {
            var ns = XmlFile.GetDefaultNamespace();
            var entriesWithAttributes = XmlFile
                .Elements(ns + nodeName)
                .Where(xe => xe.Attribute(attributeName) != null &&
                            xe.Attribute("type") != null &&
                            xe.Attribute("type").Value == AtomMediaTypes.ContentTypeApplicationXmlAssociations);
            return entriesWithAttributes;
        }

        /// <summary>
        /// Returns the href attribute of the first direct "link" child whose rel is exactly "edit"
        /// or "self", or null when no such link or href exists.
        /// </summary>
        public XAttribute GetAttribute(string nodeName, string attributeName)
        {
            var ns = XmlFile.GetDefaultNamespace();
            var element = XmlFile.Elements(ns + "link").FirstOrDefault(xe => CheckAttributeValue(xe, "rel", "edit") || CheckAttributeValue(xe, "rel", "self"));
            if (element != null)
            {
                var xAttribute = element.Attribute("href");
                if (xAttribute != null)
                {
                    return xAttribute;
                }
            }
            return null;
        }

        /// <summary>
        /// Throws when the element is missing. Returns null when the element exists but lacks the
        /// attribute.
        /// </summary>
        public XAttribute GetElementAttribute(string nodeName, string attributeName)
        {
            var ns = XmlFile.GetDefaultNamespace();
            var element = XmlFile.Element(ns + nodeName);
            if (element != null)
            {
                var result = element.Attribute(attributeName);
                return result;
            }
            throw new Exception(string.Format(CultureInfo.InvariantCulture, "GetElementAttribute failed. The attribute '{0}' of element '{1}' could not be found", attributeName, nodeName));
        }

        /// <summary>
        /// When XmlFile belongs to a document, the category is taken from the document root, which
        /// may lie outside XmlFile's own subtree. Throws when the category element is missing.
        /// </summary>
        public XAttribute GetCategory(string category, string term)
        {
            var ns = XmlFile.GetDefaultNamespace();
            var document = XmlFile.Document != null ? XmlFile.Document.Root.Element(ns + category) : XmlFile.Element(ns + category);
            if (document != null)
            {
                var result = document.Attribute(term);
                return result;
            }
            throw new Exception(string.Format(CultureInfo.InvariantCulture, "GetElementAttribute failed. The attribute '{0}' of element '{1}' could not be found", term, category));
        }

        /// <summary>
        /// Searches every link in the whole owning document rather than only XmlFile's children.
        /// XmlFile must be attached to an XDocument, because Document is dereferenced.
        /// </summary>
        public XAttribute GetUri()
        {
            var ns = XmlFile.GetDefaultNamespace();
            var linkElement = XmlFile.Document.Descendants(ns + "link").FirstOrDefault(xe => CheckAttributeValue(xe, "rel", "edit") || CheckAttributeValue(xe, "rel", "self"));
            if (linkElement != null)
            {
                var linkAttribute = linkElement.Attribute("href");
                return linkAttribute;
            }
            return null;
        }

        /// <summary>
        /// A null value is silently ignored here, while the namespace overload throws on null.
        /// </summary>
        public void SetNode(string node, string value)
        {
            if (null != value)
            {
                SetNode(selsatiaNamespace, node, value);
            }
        }

        /// <summary>
        /// Only the first matching descendant is changed, and a missing node is ignored. Setting
        /// Value replaces all child content with the text.
        /// </summary>
        public void SetNode(XNamespace ns, string node, string value)
        {
            if (value == null)
            {
                throw new XmlInterpreterException(string.Format("Unable to set NULL to value {0} of xml {1}", node, XmlFile));
            }
            var element = XmlFile.Descendants(ns + node).FirstOrDefault();
            if (element != null)
            {
                element.Value = value;
            }
        }

        public void SetNodeWithParent(string parent, string node, string value)
        {
            SetNodeWithParent(selsatiaNamespace, parent, node, value);
        }

        /// <summary>
        /// The node must be a direct child of the first matching parent. A missing parent or child
        /// leaves the tree unchanged.
        /// </summary>
        public void SetNodeWithParent(XNamespace ns, string parent, string node, string value)
        {
            var parentElement = XmlFile.DescendantsAndSelf(ns + parent).FirstOrDefault();
            if (parentElement == null)
            {
                return;
            }
            var nodeElement = parentElement.Elements(ns + node).FirstOrDefault();
            if (nodeElement != null)
            {
                nodeElement.Value = value;
            }
        }

        public void InsertNodeInsideOfParent(string parent, string node, params string[] values)
        {
            InsertNodeInsideOfParent(selsatiaNamespace, parent, node, values);
        }

        /// <summary>
        /// Appends one new child per value, in order, after the existing children. An empty array
        /// adds nothing.
        /// </summary>
        public void InsertNodeInsideOfParent(XNamespace ns, string parent, string node, params string[] values)
        {
            var parentElement = XmlFile.DescendantsAndSelf(ns + parent).FirstOrDefault();
            if (parentElement == null)
            {
                return;
            }
            foreach (var value in values)
            {
                parentElement.Add(new XElement(ns + node, value));
            }
        }

        public bool HasNode(string nodeName)
        {
            return GetNode(nodeName) != null;
        }

        public bool HasNode(XName nodeName)
        {
            return XmlFile.Descendants(nodeName).Any();
        }

        /// <summary>
        /// Unlike HasNode and the string overload of GetNode, this looks only at direct children of
        /// XmlFile.
        /// </summary>
        public XElement GetNode(XName nodeName)
        {
            return XmlFile.Element(nodeName);
        }

        public XElement GetNode(string nodeName)
        {
            return XmlFile.Descendants(selsatiaNamespace + nodeName).FirstOrDefault();
        }

        /// <summary>
        /// A null date leaves the node unchanged. Utc mode converts the value to UTC and writes it
        /// with a "Z" suffix.
        /// </summary>
        public void SetNodeAsDateTime(string nodeName, DateTime? dateTime)
        {
            if (dateTime.HasValue)
            {
                SetNode(nodeName, XmlConvert.ToString(dateTime.Value, XmlDateTimeSerializationMode.Utc));
            }
        }

        /// <summary>
        /// Any exception, such as failed conversion, is swallowed and default(T) is returned. A
        /// missing node, an empty node and a bad value all give the same result.
        /// </summary>
        public T GetCustomTypeValue<T>(string nodeName)
        {
            var result = default(T);
            try
            {
                var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
                var value = GetNodeValue(nodeName);
                if (!string.IsNullOrEmpty(value))
                {
                    result = (T)converter.ConvertFromInvariantString(value);
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Uses invariant culture so that GetCustomTypeValue can read the text back.
        /// </summary>
        public void SetCustomTypeNode<T>(string nodeName, T customTypeValue)
        {
            var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
            var value = converter.ConvertToInvariantString(customTypeValue);
            SetNode(nodeName, value);
        }

        public void SetGenericNode(string name, object value)
        {
            if (null != value)
            {
                SetNode(name, ConvertToTarget(value));
            }
        }

        /// <summary>
        /// The collection node must exist, or Add dereferences null. Each key becomes an element
        /// name in the configuration namespace, and each value becomes its text.
        /// </summary>
        public void AddKeyValue(string parentNodeCollectionName, params KeyValuePair<string, string>[] keyValues)
        {
            var collectionNode = GetAggregatedNode(parentNodeCollectionName);
            foreach (var pair in keyValues)
            {
                collectionNode.Add(new XElement(selsatiaNamespace + pair.Key, pair.Value));
            }
        }

        public void AddNodesWithValues(string parentNodeName, string childNodeName, IEnumerable<string> values)
        {
            var collectionNode = GetAggregatedNode(parentNodeName);
            foreach (var value in values)
            {
                collectionNode.Add(new XElement(selsatiaNamespace + childNodeName, value));
            }
        }

        public void AddNodeWithValue(string parentNodeName, string childNodeName, string value)
        {
            AddNodesWithValues(parentNodeName, childNodeName, new[] { value });
        }

        /// <summary>
        /// A null value creates an empty element.
        /// </summary>
        public void AddNode(string parentNodeName, string childNodeName, string value = null)
        {
            var collectionNode = GetAggregatedNode(parentNodeName);
            collectionNode.Add(new XElement(selsatiaNamespace + childNodeName, value));
        }

        public string GetNodeValue(string nodeName)
        {
            return GetNodeValue(selsatiaNamespace, nodeName);
        }

        /// <summary>
        /// Unlike GetCustomTypeValue, conversion errors are thrown to the caller.
        /// </summary>
        public T GetCustomTypeValueWithParent<T>(string parentName, params string[] nodeNames)
        {
            var value = GetNodeValueWithParent(parentName, nodeNames);
            return string.IsNullOrEmpty(value) ? default(T) : (T)System.ComponentModel.TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);
        }

        /// <summary>
        /// A missing or empty node gives an empty list.
        /// </summary>
        public List<string> GetListFromNode(string xmlNodeName, char seperator)
        {
            var value = GetNodeValue(xmlNodeName);
            // Empty entries are kept. For example, "a;;b" split on ';' gives "a", "", "b".
            return string.IsNullOrEmpty(value) ? new List<string>() : value.Split(seperator).ToList();
        }

        public void SetListToNode(string xmlNodeName, char seperator, IEnumerable<string> list)
        {
            // An empty list writes an empty string, and null items join as empty text. A missing
            // node is ignored by SetNode.
            SetNode(xmlNodeName, string.Join(seperator.ToString(), list));
        }

        public void SetNodeElements(string nodeName, IEnumerable<XElement> content)
        {
            // ReplaceNodes removes the existing child content but keeps attributes. A missing node
            // does nothing.
            GetNode(nodeName)?.ReplaceNodes(content);
        }

        /// <summary>
        /// Reads an attribute of XmlFile itself. Gives null when XmlFile or the attribute is
        /// missing.
        /// </summary>
        public string GetAttributeValue(string attributeName)
        {
            return XmlFile?.Attribute(attributeName)?.Value;
        }

        public void RemoveNodesInsedeOfParent(string node)
        {
            var collectionNode = GetAggregatedNode(node);
            if (collectionNode != null)
            {
                // RemoveAll removes attributes as well as children, including any xsi:nil on the
                // node.
                collectionNode.RemoveAll();
            }
        }

        public void RenameNode(string nodeName, string newName)
        {
            var node = GetNode(nodeName);
            if (node != null)
            {
                // The new name is always placed in the configuration namespace, whatever namespace
                // the node had before.
                node.Name = selsatiaNamespace + newName;
            }
        }

        #region Private Methods

        /// <summary>
        /// Compares with string.Equals, which is ordinal and case-sensitive, so "Edit" does not
        /// match "edit".
        /// </summary>
        private static bool CheckAttributeValue(XElement element, string attributeName, string value)
        {
            if (element != null)
            {
                var xAttribute = element.Attribute(attributeName);
                if (xAttribute != null)
                {
                    return xAttribute.Value.Equals(value);
                }
            }
            return false;
        }

        private void SetAttribute(string nodeName, XName attribute, string value)
        {
            // The node must already exist, or First throws; a missing attribute is added.
            var element = GetNodes(nodeName).First();
            element.SetAttributeValue(attribute, value);
        }

        /// <summary>
        /// Picks an XML-friendly text form by runtime type. Guid and numeric values go through
        /// XmlConvert, and bool gives lowercase "true". DateTime and DateTimeOffset are converted
        /// to UTC first; a DateTime of unspecified kind is treated as local time by
        /// ToUniversalTime. Any other type, such as string or an enum, falls back to ToString.
        /// </summary>
        private string ConvertToTarget(object value)
        {
            if (value is Guid)
            {
                return XmlConvert.ToString((Guid)value);
            }
            if (value is DateTimeOffset)
            {
                var dtoDateTime = (DateTimeOffset)value;
                return System.ComponentModel.TypeDescriptor.GetConverter(typeof(DateTimeOffset)).ConvertToInvariantString(dtoDateTime.ToUniversalTime());
            }
            if (value is DateTime)
            {
                return XmlConvert.ToString(((DateTime)value).ToUniversalTime(), XmlDateTimeSerializationMode.Utc);
            }
            if (value is TimeSpan)
            {
                var timeSpan = (TimeSpan)value;
                return System.ComponentModel.TypeDescriptor.GetConverter(typeof(TimeSpan)).ConvertToInvariantString(timeSpan);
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
            return value.ToString();
        }

        #endregion
        
        #region Fields

        /// <summary>
        /// Holds the tree behind XmlFile.
        /// </summary>
        private XElement element;

        /// <summary>
        /// The namespace used by every overload that takes no XNamespace.
        /// </summary>
        private readonly XNamespace selsatiaNamespace = XmlNamespace.Configuration;
        /// <summary>
        /// The xsi:nil attribute name written by SetNilableNode.
        /// </summary>
        private readonly XName nilableAttribute = XmlNamespace.XsiNamespace + "nil";

        #endregion
    }
}
