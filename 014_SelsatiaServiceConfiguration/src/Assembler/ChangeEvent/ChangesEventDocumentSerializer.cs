using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Selsatia.BaseSystem.Dto.Association;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.Event.Args;

namespace Selsatia.Service.Configuration.Assembler.ChangeEvent
{
    /// <summary>
    /// Turns a changes-event document into one XML element whose root is named ChangesEvent. One
    /// root element holding only the attributes is built once and reused for every call; each call
    /// returns a new element with its name and attributes and the events.
    /// </summary>
    public class ChangesEventDocumentSerializer : IChangesEventDocumentSerializer
    {
        private static readonly XName FullQualifiedTemplateUriElementName =
            Definitions.ConfigurationXmlNamespace + "Uri";

        private static readonly XName FullQualifiedTemplateEntityIdElementName =
            Definitions.ConfigurationXmlNamespace + "EntityId";

        private static readonly XName FullQualifiedTemplateCollectionIdElementName =
            Definitions.ConfigurationXmlNamespace + "CollectionId";

        private static readonly XName FullQualifiedTemplateActionElementName =
            Definitions.ConfigurationXmlNamespace + "Action";

        private static readonly XName FullQualifiedTemplateChangedElementName =
            Definitions.ConfigurationXmlNamespace + "Changed";

        private static readonly XName FullQualifiedTemplateEtagElementName =
            Definitions.ConfigurationXmlNamespace + "Etag";

        private static readonly XName FullQualifiedTemplateEventIdElementName =
            Definitions.ConfigurationXmlNamespace + "EventId";

        private static readonly string FullQualifiedTemplateRecentTimestampAttributeName =
            "recenttimestamp";

        private static readonly string FullQualifiedTemplateSourceAttributeName =
            "source";

        private readonly IAssociationDocumentParser associationDocumentParser;

        private readonly IEntityKeyFactory entityKeyFactory;

        /// <summary>
        /// Shared root element. It holds only the attributes; every call to Serialize sets them and
        /// returns a new element with them and the events.
        /// </summary>
        private readonly XElement document;

        public ChangesEventDocumentSerializer(IAssociationDocumentParser parser, IEntityKeyFactory entityKeyFactory)
        {
            associationDocumentParser = parser;
            this.entityKeyFactory = entityKeyFactory;
            // Creating the root up front means its two attributes always exist, even before the
            // first call.
            document = CreateDocument();

        }

        public XElement Serialize(IChangesEventDocument document)
        {
            // The lock keeps two threads from setting the shared root's attributes at the same
            // time. The returned element is built inside the lock.
            lock (this.document)
            {
                // GetEventXml returns null for event types it does not know. The XElement
                // constructor skips null content, so such events leave no trace in the output.
                var events = document.Events.Select(GetEventXml).ToList();
                // The timestamp is written in UTC form, with no local offset.
                this.document.SetAttributeValue(FullQualifiedTemplateRecentTimestampAttributeName, XmlConvert.ToString(document.RecentTimestamp, XmlDateTimeSerializationMode.Utc));

                // The shared root keeps its attributes between calls. So a null Source leaves the
                // source attribute from the previous call (or NotSet on the first call) as it is and
                // does not remove it.
                if (document.Source != null)
                {
                    this.document.SetAttributeValue(FullQualifiedTemplateSourceAttributeName, Enum.GetName(typeof(EventSource), document.Source));
                }

                return new XElement(this.document.Name, this.document.Attributes(), events);
            }
        }

        /// <summary>
        /// Sets starting values: recenttimestamp is DateTime.MinValue in UTC form, and source is
        /// the name of EventSource.NotSet.
        /// </summary>
        private static XElement CreateDocument()
        {
            var xmlDocument = new XElement(Definitions.ConfigurationXmlNamespace + "ChangesEvent");

            xmlDocument.SetAttributeValue("recenttimestamp", XmlConvert.ToString(DateTime.MinValue, XmlDateTimeSerializationMode.Utc));
            xmlDocument.SetAttributeValue("source", Enum.GetName(typeof(EventSource), EventSource.NotSet));
           
            return xmlDocument;
        }

        /// <summary>
        /// A collection reset has no entity id, action or etag. It carries the collection's Uid as
        /// CollectionId.
        /// </summary>
        private static XElement CreateCollectionResetChangeEventItemElement(
            CollectionResetEventArgs args,
            string changedTime)
        {
            var itemNode = CreateChangeEventItemHeader(args);
            itemNode.Add(new XElement(FullQualifiedTemplateUriElementName, args.Url.ToString()));
            itemNode.Add(new XElement(FullQualifiedTemplateCollectionIdElementName, args.Uid));
            itemNode.Add(new XElement(FullQualifiedTemplateChangedElementName, changedTime));
            itemNode.Add(new XElement(FullQualifiedTemplateEventIdElementName, args.Id.ToString()));
            return itemNode;
        }

        private static XElement CreateChangeEventItemHeader(ResourceChangedEventArgs resourceChangedEventArgs)
        {
            // The element name comes from the event args' ToString(), so that result must be a
            // valid XML local name or XName creation throws.
            var itemNode = new XElement(Definitions.ConfigurationXmlNamespace + resourceChangedEventArgs.ToString());
            
            return itemNode;
        }

        /// <summary>
        /// Child order is Uri, CollectionId, Changed, EventId, EntityId, Action, Etag. Consumers
        /// that read by position depend on this order.
        /// </summary>
        private XElement CreateChangeEventItemElement(EntityChangedEventArgs args, string changedTime)
        {
            var itemNode = CreateChangeEventItemHeader(args);
            itemNode.Add(new XElement(FullQualifiedTemplateUriElementName, args.Url.ToString()));
            itemNode.Add(new XElement(FullQualifiedTemplateCollectionIdElementName, args.CollectionUrn));
            itemNode.Add(new XElement(FullQualifiedTemplateChangedElementName, changedTime));
            itemNode.Add(new XElement(FullQualifiedTemplateEventIdElementName, args.Id.ToString()));
            itemNode.Add(new XElement(FullQualifiedTemplateEntityIdElementName, entityKeyFactory.CreateDtoId(args.Uid)));
            itemNode.Add(new XElement(
                FullQualifiedTemplateActionElementName,
                args.Action.ToString()));
            // A deleted entity has no current version, so its Etag element is written empty
            // instead of being left out.
            itemNode.Add(new XElement(
                FullQualifiedTemplateEtagElementName,
                args.Action != ChangeAction.Delete ? args.ETag : string.Empty));
            return itemNode;
        }

        /// <summary>
        /// The changed time is converted to universal time before formatting, so every item shows
        /// times in UTC whatever kind of time it was created with.
        /// </summary>
        private XElement GetEventXml(ResourceChangedEventArgs argument)
        {
            string changedTime = XmlConvert.ToString(
                argument.ChangedTime.ToUniversalTime(),
                XmlDateTimeSerializationMode.Utc);
            // Order of cases matters if these args types inherit from one another, because the
            // first matching case wins.
            switch (argument)
            {
                case CollectionResetEventArgs args:
                    return CreateCollectionResetChangeEventItemElement(args, changedTime);
                case EntityChangedEventArgs args:
                    return CreateChangeEventItemElement(args, changedTime);
                case AssociationChangedEventArgs args:
                    return CreateAssociationChangedEventItem(args, changedTime);
                default: return null;
            }
        }

        /// <summary>
        /// Association items carry no Uri or CollectionId element. The serialized link itself is
        /// added as the last child.
        /// </summary>
        private XElement CreateAssociationChangedEventItem(
            AssociationChangedEventArgs args,
            string changedTime)
        {
            var itemNode = CreateChangeEventItemHeader(args);
            itemNode
                .Add(new XElement(
                    FullQualifiedTemplateActionElementName,
                    args.Action.ToString()));
            itemNode.Add(new XElement(FullQualifiedTemplateChangedElementName, changedTime));
            itemNode.Add(new XElement(FullQualifiedTemplateEventIdElementName, args.Id.ToString()));

            XElement association;
            // For a delete, only the self URL, uid, association uid and removable flag are
            // serialized. Other link data is left out.
            if (args.Action == ChangeAction.Delete)
            {
                // create a link without optional elements
                association = associationDocumentParser
                    .Serialize(new Selsatia.BaseSystem.Dto.Association.Link(args.Association.SelfUrl, args.Association.Uid, args.Association.AssociationUid, args.Association.Removable));
            }
            else
            {
                association = associationDocumentParser.Serialize(args.Association);
            }

            itemNode.Add(association);
            return itemNode;
        }
    }
}
