/*
 * Wraps an XmlInterpreter so that reads fall back to a template XML when the wrapped document
 * gives no answer, while every write goes only to the wrapped document. The template comes from
 * GetTemplate, which by default asks the ITemplateFetcher for the current EntityType. It is loaded
 * on the first fallback into an interpreter built by the supplied factory, then cached. What
 * counts as no answer differs by member: a null element, an empty sequence, an empty string, or
 * HasNode returning false. EntityType is read only when a template is fetched, so it must be set
 * before the first fallback and has no effect once a template is cached.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Parser
{
    public class XmlInterpreterFallbackDecorator : IXmlInterpreter
    {
        /// <summary>
        /// Builds the interpreter that holds the template. It must return an XmlInterpreter,
        /// because GetTemplateXml casts the result.
        /// </summary>
        private readonly Func<IXmlInterpreter> createXmlInterpreterForTemplate;
        /// <summary>
        /// The cached template interpreter. It stays null while no template is found, so every
        /// fallback fetches again.
        /// </summary>
        private XmlInterpreter templateXmlInterpreter;

        public XmlInterpreterFallbackDecorator(IXmlInterpreter decoratedInterpreter, ITemplateFetcher templateFetcher, Func<IXmlInterpreter> createXmlInterpreterForTemplate)
        {
            this.createXmlInterpreterForTemplate = createXmlInterpreterForTemplate;
            // The decorated interpreter is the project's XmlInterpreter, whose members beyond the
            // contract (GetUri, GetElements, AddNodesWithValues ...) the decorator hands on.
            DecoratedInterpreter = (XmlInterpreter)decoratedInterpreter;
            TemplateFetcher = templateFetcher;
            // The lambda reads EntityType when it is called, not when it is built. The public
            // setter lets callers replace the source of the template.
            GetTemplate = () => TemplateFetcher.GetTemplate(EntityType);
        }
        
        /// <summary>
        /// Exposes only the wrapped document; the template tree is never returned here.
        /// </summary>
        public XElement XmlFile
        {
            get
            {
                return DecoratedInterpreter.XmlFile;
            }
            set
            {
                DecoratedInterpreter.XmlFile = value;
            }
        }
        
        public EntityType EntityType { get; set; }

        public Func<XElement> GetTemplate { get; set; }

        private ITemplateFetcher TemplateFetcher { get; set; }
        private XmlInterpreter DecoratedInterpreter { get; set; }

        #region Methods
    
        public XAttribute GetUri()
        {
            return DecoratedInterpreter.GetUri();
        }

        public XElement GetElementFromElement(XElement element, string name)
        {
            return DecoratedInterpreter.GetElementFromElement(element, name);
        }

        /// <summary>
        /// Any() runs the lazy query once to decide whether to fall back. Elements returned from
        /// the template belong to the cached template tree, not to XmlFile.
        /// </summary>
        public System.Collections.Generic.IEnumerable<XElement> GetElements(string nodeName, string attributeName)
        {
            var elements = DecoratedInterpreter.GetElements(nodeName, attributeName);
            if (elements.Any())
            {
                return elements;
            }

            var templateXmlInterpreter = GetTemplateXml();
            if (templateXmlInterpreter == null)
            {
                return new System.Collections.Generic.List<XElement>();
            }
            
            return templateXmlInterpreter.GetElements(nodeName, attributeName);
        }

        public System.Collections.Generic.IEnumerable<XElement> GetAssociations(string nodeName, string attributeName)
        {
            return DecoratedInterpreter.GetAssociations(nodeName, attributeName);
        }

        /// <summary>
        /// A result from the template is an element of the cached template, so editing it changes
        /// the template rather than the document.
        /// </summary>
        public XElement GetAggregatedNode(params string[] nodeNames)
        {
            var result = DecoratedInterpreter.GetAggregatedNode(nodeNames);
            if (result != null)
            {
                return result;
            }
                        
            var templateXmlInterpreter = GetTemplateXml();
            // If no template could be loaded, GetTemplateXml returns null and null is returned.
            return templateXmlInterpreter == null ? null : templateXmlInterpreter.GetAggregatedNode(nodeNames);
        }

        public System.Collections.Generic.IEnumerable<XElement> GetNodes(string nodeNames)
        {
            var result = DecoratedInterpreter.GetNodes(nodeNames);
            if (result.Any())
            {
                return result;
            }

            var templateXmlInterpreter = GetTemplateXml();
            return templateXmlInterpreter == null ? new System.Collections.Generic.List<XElement>() : templateXmlInterpreter.GetNodes(nodeNames);
        }

        /// <summary>
        /// An existing but empty node also counts as missing and triggers the fallback. The
        /// template's value is returned even when it too is empty.
        /// </summary>
        public string GetNodeValue(params string[] nodeNames)
        {
            var result = DecoratedInterpreter.GetNodeValue(nodeNames);
            if (string.IsNullOrEmpty(result))
            {
                var templateXmlInterpreter = GetTemplateXml();
                result = templateXmlInterpreter == null ? result : templateXmlInterpreter.GetNodeValue(nodeNames);
            }
            return result;
        }

        /// <summary>
        /// No fallback here, although GetNodeValueWithParent falls back.
        /// </summary>
        public XElement GetNodeWithParent(string parentName, params string[] nodeNames)
        {
            return DecoratedInterpreter.GetNodeWithParent(parentName, nodeNames);
        }

        public void SetNode(string node, string value)
        {
            DecoratedInterpreter.SetNode(node, value);
        }

        public void SetNodeWithParent(string parent, string node, string value)
        {
            DecoratedInterpreter.SetNodeWithParent(parent, node, value);
        }

        public void InsertNodeInsideOfParent(string parent, string node, params string[] values)
        {
            DecoratedInterpreter.InsertNodeInsideOfParent(parent, node, values);
        }

        /// <summary>
        /// Uses the child element rather than its text, so an existing empty child returns ""
        /// without consulting the template, unlike GetNodeValue.
        /// </summary>
        public string GetNodeValueWithParent(string parentNode, params string[] nodeNames)
        {
            var childNode = DecoratedInterpreter.GetNodeWithParent(parentNode, nodeNames);
            if (childNode != null)
            {
                return childNode.Value;
            }

            var templateXmlInterpreter = GetTemplateXml();
            return templateXmlInterpreter == null ? string.Empty : templateXmlInterpreter.GetNodeValueWithParent(parentNode, nodeNames);
        }

        public System.Collections.Generic.IEnumerable<string> GetNodeValueCollectionOfParent(string parentNode, string nodeName)
        {
            var result = DecoratedInterpreter.GetNodeValueCollectionOfParent(parentNode, nodeName);
            if (result.Any())
            {
                return result;
            }

            var templateXmlInterpreter = GetTemplateXml();
            return templateXmlInterpreter == null ? new System.Collections.Generic.List<string>() : templateXmlInterpreter.GetNodeValueCollectionOfParent(parentNode, nodeName);
        }

        public void SetNilableNode(string nodeName, string value)
        {
            DecoratedInterpreter.SetNilableNode(nodeName, value);
        }

        public void RemoveNodesInsedeOfParent(string node)
        {
            DecoratedInterpreter.RemoveNodesInsedeOfParent(node);
        }

        public void AddNodesWithValues(string parentNodeName, string childNodeName, System.Collections.Generic.IEnumerable<string> values)
        {
            DecoratedInterpreter.AddNodesWithValues(parentNodeName, childNodeName, values);
        }

        public void AddNodeWithValue(string parentNodeName, string childNodeName, string value)
        {
            DecoratedInterpreter.AddNodeWithValue(parentNodeName, childNodeName, value);
        }

        /// <summary>
        /// True when either the document or the template contains the node.
        /// </summary>
        public bool HasNode(string nodeName)
        {
            if (DecoratedInterpreter.HasNode(nodeName))
            {
                return true;
            }

            var templateXmlInterpreter = GetTemplateXml();
            return templateXmlInterpreter != null && templateXmlInterpreter.HasNode(nodeName);
        }
        
        public XElement GetNode(string nodeName)
        {
            var result = DecoratedInterpreter.GetNode(nodeName);
            if (result != null)
            {
                return result;
            }

            var templateXmlInterpreter = GetTemplateXml();
            return templateXmlInterpreter == null ? null : templateXmlInterpreter.GetNode(nodeName);            
        }

        public void SetNodeAsDateTime(string nodeName, DateTime? dateTime)
        {
            DecoratedInterpreter.SetNodeAsDateTime(nodeName, dateTime);
        }

        /// <summary>
        /// The choice rests on HasNode, so a node that exists but is empty or unconvertible yields
        /// default(T) without consulting the template.
        /// </summary>
        public T GetCustomTypeValue<T>(string nodeName)
        {
            if (DecoratedInterpreter.HasNode(nodeName))
            {
                return DecoratedInterpreter.GetCustomTypeValue<T>(nodeName);
            }
            else
            {
                var templateXmlInterpreter = GetTemplateXml();
                return templateXmlInterpreter == null ? default(T) : templateXmlInterpreter.GetCustomTypeValue<T>(nodeName);
            }
        }
        
        public void SetCustomTypeNode<T>(string nodeName, T customTypeValue)
        {
            DecoratedInterpreter.SetCustomTypeNode<T>(nodeName, customTypeValue);
        }

        public void SetGenericNode(string name, object value)
        {
            DecoratedInterpreter.SetGenericNode(name, value);
        }

        public void RenameNode(string nodeName, string newName)
        {
            DecoratedInterpreter.RenameNode(nodeName, newName);
        }

        /// <summary>
        /// Routes through the params overload to get the same fallback.
        /// </summary>
        public string GetNodeValue(string nodeName)
        {
            return GetNodeValue(new[] { nodeName });
        }

        public void AddNode(string parentNodeName, string childNodeName, string value = null)
        {
            DecoratedInterpreter.AddNode(parentNodeName, childNodeName, value);
        }

        /// <summary>
        /// No fallback for this member or for GetListFromNode.
        /// </summary>
        public T GetCustomTypeValueWithParent<T>(string parentName, params string[] nodeNames)
        {
            return DecoratedInterpreter.GetCustomTypeValueWithParent<T>(parentName, nodeNames);
        }

        public System.Collections.Generic.List<string> GetListFromNode(string xmlNodeName, char seperator)
        {
            return DecoratedInterpreter.GetListFromNode(xmlNodeName, seperator);
        }

        public void SetListToNode(string xmlNodeName, char seperator, System.Collections.Generic.IEnumerable<string> list)
        {
            DecoratedInterpreter.SetListToNode(xmlNodeName, seperator, list);
        }

        public void SetNodeElements(string nodeName, System.Collections.Generic.IEnumerable<XElement> content)
        {
            DecoratedInterpreter.SetNodeElements(nodeName, content);
        }

        public string GetAttributeValue(string attributeName)
        {
            return DecoratedInterpreter.GetAttributeValue(attributeName);
        }

        #endregion

        #region Helper

        /// <summary>
        /// The factory runs on every call while nothing is cached, even when the template is null.
        /// The template element is handed to the interpreter as is, so the interpreter works on the
        /// fetcher's element.
        /// </summary>
        private XmlInterpreter GetTemplateXml()
        {
            if (templateXmlInterpreter == null)
            {
                var template = GetTemplate();
                var templateXml = (XmlInterpreter)createXmlInterpreterForTemplate();
                if (template != null)
                {
                    templateXml.XmlFile = template;
                    this.templateXmlInterpreter = templateXml;
                }
            }
            
            return templateXmlInterpreter;
        }

        #endregion
    }
}
