/*
 * Writes change-log documents into one persistence collection. Each Create method parses a named
 * XML template from the template provider, stamps the current Author, fills in its own fields and
 * inserts the result under collectionUrl. It then links the new entry to the undo log that is
 * currently open and, if an event collector was given, queues a Create event for it. Author is
 * shared state that is copied into every entry written afterwards, so it has to be set before the
 * Create calls it should apply to. The undo stack and the event collector are optional, and their
 * steps are skipped when they are absent.
 */
using System;
using System.Xml.Linq;

using Selsatia.BaseSystem.Url;
using Selsatia.BaseSystem.Data;
using Selsatia.Service.Configuration.Resources;
using System.Collections.Generic;
using Selsatia.BaseSystem.ExtensionMethods;
using Selsatia.Service.Configuration.Xml.Parser;
using Selsatia.Service.Configuration.Data.Undo;
using Selsatia.Service.Configuration.Xml.Entity;
using Selsatia.Service.Configuration.Event.Collector;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Event.Args.Builder;
using Selsatia.Service.Configuration.Data;
using Selsatia.Service.Configuration.Service.Data;
using System.Collections;

namespace Selsatia.Service.Configuration.ChangeLog
{
    /// <summary>
    /// Implements IChangeLog. Each public Create method returns the key that the persistence layer
    /// assigned to the inserted entry.
    /// </summary>
    public class ChangeLogRepositoryWriter : IChangeLog
    {
        private readonly ITemplateProvider templateProvider;
        private readonly IDocumentParser documentParser;
        private readonly IUndoStack undoStack;
        private readonly IEventCollector eventCollector;
        private readonly IDocumentPersistence persistence;
        private readonly RestUri collectionUrl;
        /// <summary>
        /// Starts as an empty string rather than null, so entries written before Author is set
        /// carry an empty Author element. The setter keeps the field non-null.
        /// </summary>
        private string author = string.Empty;

        /// <summary>
        /// Only the undo stack and the event collector may be omitted. The other dependencies are
        /// stored without checks. Persistence, the collection URL and the template provider are
        /// used by every Create method, and the document parser only by CreateChangeLogKeyedEntry.
        /// </summary>
        public ChangeLogRepositoryWriter(IDocumentPersistence persistence, RestUri collectionUrl, ITemplateProvider templateProvider, IDocumentParser documentParser, IUndoStack undoStack = null, IEventCollector eventCollector = null)
        {
            this.persistence = persistence;
            this.collectionUrl = collectionUrl;
            this.undoStack = undoStack;
            this.eventCollector = eventCollector;
            this.templateProvider = templateProvider;
            this.documentParser = documentParser;
        }

        public string Author
        {
            get { return this.author; }
            set
            {
                // Null is rejected so the SetValue calls in the Create methods never receive null.
                // An empty string is accepted.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                this.author = value;
            }
        }

        /// <summary>
        /// Records a change to a single entity. The four identifying strings must be non-null. Each
        /// element in changes is appended under Entity/ChangedProperties, and changedNodes, when
        /// given, is wrapped in a new ChangedNodes element.
        /// </summary>
        public EntityKey CreateChangeLogEntry(ChangeLogAction action,
            string uri,
            string contentType,
            string changedEntityType,
            string changedEntityName,
            IEnumerable<XElement> changes = null,
            string subType = null,
            XElement changedNodes = null)
        {
            if (uri == null) { throw new ArgumentNullException("uri"); }
            if (contentType == null) { throw new ArgumentNullException("contentType"); }
            if (changedEntityType == null) { throw new ArgumentNullException("changedEntityType"); }
            if (changedEntityName == null) { throw new ArgumentNullException("changedEntityName"); }

            // Every call parses a fresh copy of the template, so filling it in never alters a
            // document shared between calls.
            string data = this.templateProvider.Get("changelog");
            XElement elem = XElement.Parse(data);
            if (elem != null)
            {
                elem.Element(Definitions.ConfigurationXmlNamespace + "Author").SetValue(this.author);

                var entityElem = elem.Element(Definitions.ConfigurationXmlNamespace + "Entity");
                if (entityElem != null)
                {
                    entityElem.Element(Definitions.ConfigurationXmlNamespace + "Action").SetValue(action.ToString());
                    entityElem.Element(Definitions.ConfigurationXmlNamespace + "ChangedObjectUri").SetValue(uri);
                    entityElem.Element(Definitions.ConfigurationXmlNamespace + "ContentType").SetValue(contentType);
                    entityElem.Element(Definitions.ConfigurationXmlNamespace + "ChangedEntityType").SetValue(changedEntityType);
                    entityElem.Element(Definitions.ConfigurationXmlNamespace + "ChangedEntityName").SetValue(changedEntityName);
                    // A null subType is written as an empty string, so the element is always
                    // overwritten and never keeps the template's text.
                    entityElem.Element(Definitions.ConfigurationXmlNamespace + "ChangedEntitySubType").SetValue(subType ?? string.Empty);
                }

                if (changes != null)
                {
                    // Elements are appended in enumeration order. XContainer.Add copies an element
                    // that already has a parent instead of moving it.
                    foreach (var change in changes)
                    {
                        elem.Element(Definitions.ConfigurationXmlNamespace + "Entity").Element(Definitions.ConfigurationXmlNamespace + "ChangedProperties").Add(change);
                    }
                }

                if (changedNodes != null)
                {
                    // changedNodes becomes the only child of the new ChangedNodes element, which
                    // is placed after the existing children of Entity.
                    elem.Element(Definitions.ConfigurationXmlNamespace + "Entity").Add(new XElement(Definitions.ConfigurationXmlNamespace + "ChangedNodes", changedNodes));
                }
            }

            // The insert has to come first because the undo link needs the assigned Id, and the
            // event needs the stored Id, Url and Version.
            var xml = this.persistence.Insert(this.collectionUrl, elem);
            this.UpdateUndoLog(xml.Id);

            // With no collector the entry is still stored and linked to the undo log; only the
            // notification is skipped.
            if (this.eventCollector != null)
            {
                // The event reports the change-log entry itself as created, not the entity it
                // describes. It carries the current UTC time and the stored version as its Etag.
                var builder = new EntityChangedEventArgsBuilder()
                                    .WithAction(xml.Id, RestUri.FromUri(xml.Url), ChangeAction.Create)
                                    .WithChangedTime(DateTime.UtcNow)
                                    .WithEtag(xml.Version.Value);

                this.eventCollector.AddItem(builder.Build());
            }

            return xml.Id;
        }

        /// <summary>
        /// Records a change to an association between two entities. All five strings must be
        /// non-null and are written into the Association, Entity1 and Entity2 elements of the
        /// association template.
        /// </summary>
        public EntityKey CreateChangeLogAssociationEntry(ChangeLogAction action,
            string uri,
            string entityType1,
            string entityName1,
            string entityType2,
            string entityName2)
        {
            if (uri == null) { throw new ArgumentNullException("uri"); }
            if (entityType1 == null) { throw new ArgumentNullException("entityType1"); }
            if (entityName1 == null) { throw new ArgumentNullException("entityName1"); }
            if (entityType2 == null) { throw new ArgumentNullException("entityType2"); }
            if (entityName2 == null) { throw new ArgumentNullException("entityName2"); }

            string data = this.templateProvider.Get("changelogassociation");
            XElement elem = XElement.Parse(data);
            if (elem != null)
            {
                elem.Element(Definitions.ConfigurationXmlNamespace + "Author").SetValue(this.author);

                var associationElem = elem.Element(Definitions.ConfigurationXmlNamespace + "Association");
                if (associationElem != null)
                {
                    associationElem.Element(Definitions.ConfigurationXmlNamespace + "Action").SetValue(action.ToString());
                    associationElem.Element(Definitions.ConfigurationXmlNamespace + "ChangedObjectUri").SetValue(uri);

                    associationElem.Element(Definitions.ConfigurationXmlNamespace + "Entity1").Element(Definitions.ConfigurationXmlNamespace + "Type").SetValue(entityType1);
                    associationElem.Element(Definitions.ConfigurationXmlNamespace + "Entity1").Element(Definitions.ConfigurationXmlNamespace + "Name").SetValue(entityName1);
                    associationElem.Element(Definitions.ConfigurationXmlNamespace + "Entity2").Element(Definitions.ConfigurationXmlNamespace + "Type").SetValue(entityType2);
                    associationElem.Element(Definitions.ConfigurationXmlNamespace + "Entity2").Element(Definitions.ConfigurationXmlNamespace + "Name").SetValue(entityName2);
                }
            }

            var xml = this.persistence.Insert(this.collectionUrl, elem);
            this.UpdateUndoLog(xml.Id);

            if (this.eventCollector != null)
            {
                var builder = new EntityChangedEventArgsBuilder()
                                    .WithAction(xml.Id, RestUri.FromUri(xml.Url), ChangeAction.Create)
                                    .WithChangedTime(DateTime.UtcNow)
                                    .WithEtag(xml.Version.Value);

                this.eventCollector.AddItem(builder.Build());
            }

            return xml.Id;
        }

        /// <summary>
        /// Records an undo or redo step. The action goes into SubType rather than into an Action
        /// element, and content.ChangelogContent must hold well-formed XML.
        /// </summary>
        public EntityKey CreateChangeLogUndoRedoEntry(ChangeLogAction action, UndoLogEntry content)
        {
            string data = this.templateProvider.Get("changelogundoredo");
            XElement elem = XElement.Parse(data);
            if (elem != null)
            {
                elem.Element(Definitions.ConfigurationXmlNamespace + "Author").SetValue(this.author);
                elem.Element(Definitions.ConfigurationXmlNamespace + "SubType").SetValue(action.ToString());
            }

            // RemoveAll clears any children and attributes that the template put into Undo, so the
            // element holds only the payload taken from content.
            elem.Element(Definitions.ConfigurationXmlNamespace + "Undo").RemoveAll();
            // Only the children of the parsed root are copied, not the root itself. For example,
            // content of <Log><A/><B/></Log> leaves Undo containing A and B.
            elem.Element(Definitions.ConfigurationXmlNamespace + "Undo").Add(XDocument.Parse(content.ChangelogContent).Root.Elements());
            
            var xml = this.persistence.Insert(this.collectionUrl, elem);
            this.UpdateUndoLog(xml.Id);

            if (this.eventCollector != null)
            {
                var builder = new EntityChangedEventArgsBuilder()
                                    .WithAction(xml.Id, RestUri.FromUri(xml.Url), ChangeAction.Create)
                                    .WithChangedTime(DateTime.UtcNow)
                                    .WithEtag(xml.Version.Value);

                this.eventCollector.AddItem(builder.Build());
            }

            return xml.Id;
        }

        /// <summary>
        /// Records an import of group addresses. The ImportKnxGroupAddresses element of the
        /// template receives the import URL and the file name exactly as given.
        /// </summary>
        public EntityKey CreateChangeLogImportGroupAddressesEntry(string importUrlValue, string fileNameValue)
        {
            string data = this.templateProvider.Get("changelogimportgroupaddresses");
            XElement elem = XElement.Parse(data);
            if (elem != null)
            {
                elem.Element(Definitions.ConfigurationXmlNamespace + "Author").SetValue(this.author);

                XElement importElem = elem.Element(Definitions.ConfigurationXmlNamespace + "ImportKnxGroupAddresses");
                importElem.Element(Definitions.ConfigurationXmlNamespace + "ImportUrl").SetValue(importUrlValue);
                importElem.Element(Definitions.ConfigurationXmlNamespace + "FileName").SetValue(fileNameValue);
            }

            var xml = this.persistence.Insert(this.collectionUrl, elem);
            this.UpdateUndoLog(xml.Id);

            if (this.eventCollector != null)
            {
                var builder = new EntityChangedEventArgsBuilder()
                                    .WithAction(xml.Id, RestUri.FromUri(xml.Url), ChangeAction.Create)
                                    .WithChangedTime(DateTime.UtcNow)
                                    .WithEtag(xml.Version.Value);

                this.eventCollector.AddItem(builder.Build());
            }

            return xml.Id;
        }

        /// <summary>
        /// Records a move of an entity from one parent to another. movingEntityName is written into
        /// the MovedEntityName element.
        /// </summary>
        public EntityKey CreateChangeLogMoveEntry(string changedObjectUri, string movingEntityName, string oldParentName, string newParentName)
        {
            string data = this.templateProvider.Get("changelogmove");
            XElement elem = XElement.Parse(data);
            if (elem != null)
            {
                elem.Element(Definitions.ConfigurationXmlNamespace + "Author").SetValue(this.author);

                XElement moveElem = elem.Element(Definitions.ConfigurationXmlNamespace + "Move");
                moveElem.Element(Definitions.ConfigurationXmlNamespace + "ChangedObjectUri").SetValue(changedObjectUri);
                moveElem.Element(Definitions.ConfigurationXmlNamespace + "MovedEntityName").SetValue(movingEntityName);
                moveElem.Element(Definitions.ConfigurationXmlNamespace + "OldParent").SetValue(oldParentName);
                moveElem.Element(Definitions.ConfigurationXmlNamespace + "NewParent").SetValue(newParentName);
            }

            var xml = this.persistence.Insert(this.collectionUrl, elem);
            this.UpdateUndoLog(xml.Id);

            if (this.eventCollector != null)
            {
                var builder = new EntityChangedEventArgsBuilder()
                                    .WithAction(xml.Id, RestUri.FromUri(xml.Url), ChangeAction.Create)
                                    .WithChangedTime(DateTime.UtcNow)
                                    .WithEtag(xml.Version.Value);

                this.eventCollector.AddItem(builder.Build());
            }

            return xml.Id;
        }

        /// <summary>
        /// Releases nothing and does not dispose any of the injected dependencies.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Builds the entry through the document parser instead of editing raw XML. The parsed
        /// changelogkeyed template must be an IChangeLogKeyedDocument, or the cast throws
        /// InvalidCastException. A null parameter leaves the template's own Parameter value in
        /// place.
        /// </summary>
        public EntityKey CreateChangeLogKeyedEntry(string key, string parameter)
        {
            IChangeLogKeyedDocument document = (IChangeLogKeyedDocument)this.documentParser.Parse(XElement.Parse(this.templateProvider.Get("changelogkeyed")));
            document.Author = this.author;
            document.Key = key;

            if (parameter != null)
            {
                document.Parameter = parameter;
            }

            // The typed document is serialized to a string and parsed again because Insert takes
            // an XElement.
            var xml = this.persistence.Insert(this.collectionUrl, XElement.Parse(document.Serialize()));
            this.UpdateUndoLog(xml.Id);

            if (this.eventCollector != null)
            {
                var builder = new EntityChangedEventArgsBuilder()
                                    .WithAction(xml.Id, RestUri.FromUri(xml.Url), ChangeAction.Create)
                                    .WithChangedTime(DateTime.UtcNow)
                                    .WithEtag(xml.Version.Value);

                this.eventCollector.AddItem(builder.Build());
            }

            return xml.Id;
        }

        /// <summary>
        /// Points the undo log that is currently open at the newly inserted change-log entry and
        /// saves that log through the stack's repository. Nothing happens when there is no stack,
        /// no current context or no log. Every Create method calls this right after Insert, so an
        /// open log ends up referring to the last entry written while it was current.
        /// </summary>
        private void UpdateUndoLog(EntityKey changeLogId)
        {
            if (this.undoStack != null && this.undoStack.CurrentUndoLogContext != null && this.undoStack.CurrentUndoLogContext.Log != null)
            {
                this.undoStack.CurrentUndoLogContext.Log.ChangeLogEntryId = changeLogId;
                this.undoStack.Repository.Update(this.undoStack.CurrentUndoLogContext.Log);
            }
        }
    }
}
