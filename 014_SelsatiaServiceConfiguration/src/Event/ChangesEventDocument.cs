/*
 * Reads a change-events XML document into typed views of its three kinds of items: entity changes,
 * association changes and collection resets. The constructor picks the root's direct child
 * elements of each kind in the configuration namespace, and each item class wraps one element.
 * Every property, including RecentTimestamp and Source on the root, reads its value from the XML
 * at the moment of access, not at construction. A missing element or attribute therefore surfaces
 * as an exception only when its property is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.Event
{
    public class ChangesEventDocument
    {
        private XElement xmlDocumentValue;
        private IEnumerable<CollectionResetEventItem> collectionResetEventsValue;
        private IEnumerable<EntityChangeEventItem> entityChangeEventsValue;
        private IEnumerable<AssociationChangeEventItem> associationChangeEventsValue;

        public ChangesEventDocument(XElement document)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            // ToList fixes the set of matching elements at construction, but Select stays lazy, so
            // each enumeration of these properties creates new wrapper objects over the same
            // elements.
            EntityChangeEvents = document.Elements(Definitions.ConfigurationXmlNamespace + "ChangeEventItem").ToList().Select(element => new EntityChangeEventItem(element));
            AssociationChangeEvents = document.Elements(Definitions.ConfigurationXmlNamespace + "AssociationChangeEventItem").ToList().Select(element => new AssociationChangeEventItem(element));
            CollectionResetEvents = document.Elements(Definitions.ConfigurationXmlNamespace + "CollectionResetChangeEventItem").ToList().Select(element => new CollectionResetEventItem(element));
            Root = document;
        }

        public XElement Root
        {
            get { return xmlDocumentValue; }
            private set { xmlDocumentValue = value; }
        }

        public IEnumerable<CollectionResetEventItem> CollectionResetEvents
        {
            get { return collectionResetEventsValue; }
            private set { collectionResetEventsValue = value; }
        }

        public IEnumerable<EntityChangeEventItem> EntityChangeEvents
        {
            get { return entityChangeEventsValue; }
            private set { entityChangeEventsValue = value; }
        }

        public IEnumerable<AssociationChangeEventItem> AssociationChangeEvents
        {
            get { return associationChangeEventsValue; }
            private set { associationChangeEventsValue = value; }
        }

        public DateTime RecentTimestamp
        {
            get
            {
                // RoundtripKind keeps the kind given in the text, so a value ending in Z comes
                // back as UTC and a value without an offset as Unspecified.
                return XmlConvert.ToDateTime(Root.Attribute("recenttimestamp").Value, XmlDateTimeSerializationMode.RoundtripKind);
            }
        }

        public string Source
        {
            get
            {
                // Throws NullReferenceException when the root has no source attribute, because
                // Attribute returns null.
                return Root.Attribute("source").Value;
            }
        }

        /// <summary>
        /// Wraps one ChangeEventItem element; every property reads a child element in the
        /// configuration namespace and throws NullReferenceException if that child is absent.
        /// </summary>
        public class EntityChangeEventItem
        {
            private XElement entityChangeEventItemXmlValue;

            public EntityChangeEventItem(XElement entityChangeEventItemXml)
            {
                if (entityChangeEventItemXml == null)
                {
                    throw new ArgumentNullException("entityChangeEventItemXml");
                }
                this.Xml = entityChangeEventItemXml;
            }

            public XElement Xml
            {
                get { return entityChangeEventItemXmlValue; }
                private set { entityChangeEventItemXmlValue = value; }
            }

            public string EntityId
            {
                get
                {
                    return this.Xml.Element(Definitions.ConfigurationXmlNamespace + "EntityId").Value;
                }
            }

            public Uri Url
            {
                get
                {
                    // RelativeOrAbsolute accepts both a relative path and a full URL, so the
                    // result may be a relative Uri.
                    return new Uri(this.Xml.Element(Definitions.ConfigurationXmlNamespace + "Uri").Value, UriKind.RelativeOrAbsolute);
                }
            }

            public string Etag
            {
                get
                {
                    return this.Xml.Element(Definitions.ConfigurationXmlNamespace + "Etag").Value;
                }
            }

            public IChangeEventAction Action
            {
                get
                {
                    // A new ChangeEventAction is built from the element text on every read.
                    return new ChangeEventAction(this.Xml.Element(Definitions.ConfigurationXmlNamespace + "Action").Value);
                }
            }

            public string CollectionId
            {
                get
                {
                    return this.Xml.Element(Definitions.ConfigurationXmlNamespace + "CollectionId").Value;
                }
            }

            public DateTime Changed
            {
                get
                {
                    // Utc mode converts any offset in the text to UTC, so the value returned
                    // always has Kind Utc.
                    return XmlConvert.ToDateTime(this.Xml.Element(Definitions.ConfigurationXmlNamespace + "Changed").Value, XmlDateTimeSerializationMode.Utc).ToUniversalTime();
                }
            }
        }

        /// <summary>
        /// Wraps one CollectionResetChangeEventItem element and exposes only the reset collection's
        /// URI and id.
        /// </summary>
        public class CollectionResetEventItem
        {
            private XElement xmlValue;

            public CollectionResetEventItem(XElement xml)
            {
                if (xml == null)
                {
                    throw new ArgumentNullException("xml");
                }
                this.Xml = xml;
            }

            public XElement Xml
            {
                get { return xmlValue; }
                private set { xmlValue = value; }
            }

            public Uri Url
            {
                get
                {
                    return new Uri(this.Xml.Element(Definitions.ConfigurationXmlNamespace + "Uri").Value, UriKind.RelativeOrAbsolute);
                }
            }

            public string CollectionId
            {
                get
                {
                    return this.Xml.Element(Definitions.ConfigurationXmlNamespace + "CollectionId").Value;
                }
            }
        }

        /// <summary>
        /// Wraps one AssociationChangeEventItem element and exposes its action and URI.
        /// </summary>
        public class AssociationChangeEventItem
        {
            private XElement xmlValue;

            public AssociationChangeEventItem(XElement xml)
            {
                if (xml == null)
                {
                    throw new ArgumentNullException("xml");
                }
                this.Xml = xml;
            }

            public XElement Xml
            {
                get { return xmlValue; }
                private set { xmlValue = value; }
            }

            public IChangeEventAction Action
            {
                get
                {
                    return new ChangeEventAction(this.Xml.Element(Definitions.ConfigurationXmlNamespace + "Action").Value);
                }
            }

            public Uri Url
            {
                get
                {
                    // The URI comes from the selfurl attribute of the Association child, not from
                    // a Uri element as in the other item types.
                    return new Uri(this.Xml.Element(Definitions.ConfigurationXmlNamespace + "Association").Attribute("selfurl").Value, UriKind.RelativeOrAbsolute);
                }
            }

        }
    }
}
