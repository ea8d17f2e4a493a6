using System;
using System.Xml;
using System.Xml.Linq;
using Selsatia.BaseSystem.Dto.Association;
using Selsatia.BaseSystem.ExtensionMethods;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.Event.Args;

namespace Selsatia.Service.Configuration.Assembler.ChangeEvent
{
    /// <summary>
    /// Turns a changes-event document into one XML element whose root is named ChangesEvent. One
    /// root element is built once and reused for every call; each call returns a copy of it.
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
        /// Shared root element. Every call to Serialize clears and refills it and returns a copy.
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
            // The lock keeps two threads from clearing and filling the shared root at the same
            // time. The returned element is a copy taken inside the lock.
            lock (this.document)
            {
                // RemoveNodes drops only child nodes and keeps the attributes. So when Source is
                // null, the source attribute keeps the value from the previous call (or NotSet on
                // the first call).
                this.document.RemoveNodes();

                // GetEventXml returns null for event types it does not know. XElement.Add skips
                // null content, so such events leave no trace in the output.
                document.Events.Foreach(e => this.document.Add(GetEventXml(e)));
                // The timestamp is written in UTC form, with no local offset.
                this.document.SetAttributeValue(FullQualifiedTemplateRecentTimestampAttributeName, XmlConvert.ToString(document.RecentTimestamp, XmlDateTimeSerializationMode.Utc));

                // A null Source leaves the existing source attribute as it is and does not remove
                // it.
                if (document.Source != null)
                {
                    this.document.SetAttributeValue(FullQualifiedTemplateSourceAttributeName, Enum.GetName(typeof(EventSource), document.Source));
                }

                return new XElement(this.document);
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
