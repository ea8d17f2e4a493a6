/*
 * Wraps one imported XML entity: its root element, the file name it came from, and its collection.
 * Named node reads and writes go through an XmlInterpreter built lazily over Content, and the
 * entity category is derived once, lazily, from the root element's local name. File names carry
 * the .xml extension, and the href and URI strings are derived by stripping it. CloneContentFrom
 * swaps in a parsed copy of another entry's content but keeps this entry's EntityId and
 * LogicalName, then rebuilds the interpreter so later node calls see the new content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import
{
    /// <summary>
    /// The entry class holds the entity type and the <see cref="XElement"/>.
    /// </summary>
    public class XmlEntry : Entry, IXmlEntry
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(XmlEntry));
        private const string XmlEntityFileExtension = ".xml";
        private const string DatapointNodeName = "datapoint";
        private static readonly System.ComponentModel.TypeConverter QualifiedNameConverter = TypeDescriptor.GetConverter(typeof(QualifiedName));

        private static readonly System.ComponentModel.TypeConverter EntityTypeConverter =
            TypeDescriptor.GetConverter(typeof(EntityType));

        /// <summary>
        /// Lazy caches the first result, so a category read before Content is replaced keeps its
        /// earlier value.
        /// </summary>
        private readonly Lazy<EntityType> category;
        /// <summary>
        /// Not readonly, because CloneContentFrom replaces it after swapping in new content.
        /// </summary>
        private Lazy<XmlInterpreter> xmlInterpreter;

        public XmlEntry(
            string fileName,
            XElement content,
            string collection,
            Lazy<IKeyFactory> keyFactory)
            : base(fileName, collection, keyFactory)
        {
            Content = content;
            // The lambda reads Content at first use, so the interpreter is bound to whatever
            // Content holds at that moment.
            xmlInterpreter = new Lazy<XmlInterpreter>(() => new XmlInterpreter(Content));
            category = new Lazy<EntityType>(() =>
                EntityTypeConverter.ConvertFromString(Content.Name.LocalName) is EntityType type ? type : EntityType.NotSet);
        }

        /// <summary>
        /// Constructor for new entities.
        /// </summary>
        /// <param name="id">Id of the entity</param>
        public XmlEntry(
            IIdObject id,
            XElement content,
            QualifiedName collectionType,
            Lazy<IKeyFactory> keyFactory)
            : this(id.UriString + XmlEntityFileExtension, content, QualifiedNameConverter.ConvertToString(collectionType), keyFactory)
        {
        }

        public XElement Content { get; set; }

        /// <summary>
        /// Gets the entity type.
        /// </summary>
        public EntityType Category => category.Value;

        public void SetElementValue<TValue>(string nodeName, TValue value)
        {
            // Writes directly on the root element, in the configuration namespace; a missing child
            // is added, and a null value removes the child.
            Content.SetElementValue(XmlNamespace.Configuration + nodeName, value);
        }

        public void SetElementValues(string nodeName, XElement[] elements)
        {
            xmlInterpreter.Value.SetNodeElements(nodeName, elements);
        }

        public void AddNode(string parentNodeName, string childNodeName, string value = null)
        {
            xmlInterpreter.Value.AddNode(parentNodeName, childNodeName, value);
        }

        public void ReplaceNode(string nodeName, XElement element)
        {
            GetNode(nodeName).ReplaceWith(element);
        }

        public TValue GetElementValue<TValue>(string nodeName)
        {
            return xmlInterpreter.Value.GetCustomTypeValue<TValue>(nodeName);
        }

        public XElement GetNode(string nodeName)
        {
            return xmlInterpreter.Value.GetNode(nodeName);
        }

        public IEnumerable<XElement> GetNodes(string nodeName)
        {
            return xmlInterpreter.Value.GetNodes(nodeName);
        }

        public string GetUriString()
        {
            // Cuts at the last dot, so "projects/p1.xml" gives "projects/p1"; a name with no dot
            // makes Substring throw.
            return FileName.Substring(0, FileName.LastIndexOf('.'));
        }

        public IEnumerable<XElement> GetDataPointParameters()
        {
            // The match on the Type attribute is exact and case-sensitive, and parameters without
            // the attribute are skipped.
            return Content.Descendants(XmlNamespace.Configuration + "Parameter")
                          .Where(param => param.Attribute("Type")?.Value == DatapointNodeName);
        }

        public IEnumerable<XElement> GetParameters(string typeName = null)
        {
            var parameters = Content.Descendants(XmlNamespace.Configuration + "Parameter");
            // A null, empty or whitespace typeName returns every Parameter descendant unfiltered.
            return string.IsNullOrWhiteSpace(typeName) ? parameters : parameters.Where(p => p.Name.LocalName == typeName);
        }

        public override string GetEntityId()
        {
            // When no EntityId value is read from the content, the id from the base implementation
            // is used.
            return this.GetElementValue<string>("EntityId") ?? base.GetEntityId();
        }
 
        /// <summary>
        /// Writes the content of the entity to the destination stream.
        /// </summary>
        /// <param name="dest">The destination stream.</param>
        public override void CopyContentTo(Stream dest)
        {
            // With a null Content, nothing is written to the stream.
            Content?.Save(dest);
        }

        public override XElement GetDocument() => Content;

        public override string ToString()
        {
            return Content.Name.LocalName + " " + this.GetElementValue<string>("EntityName") + " from " + FileName;
        }

        public string GetChildCollectionUri(QualifiedName childCollection)
        {
            // For example, an href of "projects/p1" and a collection converting to "devices" give
            // "projects/p1/devices".
            return GetHref() + "/" + QualifiedNameConverter.ConvertToString(childCollection);
        }

        public string GetHref()
        {
            // Removes exactly the last four characters, unlike GetUriString, which cuts at the
            // last dot; for example, "devices/d7.xml" gives "devices/d7".
            return FileName.Substring(0, FileName.Length - XmlEntityFileExtension.Length);
        }

        public void CloneContentFrom(IXmlEntry source)
        {
            // A collection mismatch is only logged, and the clone still goes ahead.
            if (Collection != source.Collection)
            {
                Log.Error("Cloning from other xml entry which has another collection (source: " + source.Collection +
                          " target: " + Collection + ")");
            }

            var entityId = GetEntityId();
            // The clone proceeds only when both this entry's id and its LogicalName are non-null;
            // otherwise the content stays as it was and the error at the end is logged.
            if (entityId != null)
            {
                var logicalName = this.GetElementValue<string>("LogicalName");

                if (logicalName != null)
                {
                    // Parsing the serialized text yields a separate tree, so later edits here do
                    // not reach the source entry's content.
                    Content = XElement.Parse(source.Content.ToString());
                    // The old interpreter is bound to the replaced content, so a new one must be
                    // built before SetElementValue and the other node calls run.
                    xmlInterpreter = new Lazy<XmlInterpreter>(() => new XmlInterpreter(Content));
                    // Restoring the id and logical name keeps this entry's identity, while every
                    // other element now comes from the source.
                    this.SetElementValue("EntityId", entityId);
                    this.SetElementValue("LogicalName", logicalName);
                    Collection = source.Collection;
                    return;
                }
            }

            Log.Error($@"Cloning of ""{source.Content}"" failed.)");
        }
    }
}
