/*
 * Moves an entity into another collection by importing it through the import service inside one
 * write transaction. Move checks that the import is possible and runs it. It then writes a
 * change-log move entry naming the entity and its old and new parents. When an event collector is
 * set, it also queues a delete event for the source and a create event for the new entity. The
 * transaction commits only when the import returns a result. A null result rolls back and returns
 * null, and any exception rolls back, is logged and is rethrown.
 */
using System;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.Helper;
using Selsatia.BaseSystem.Url;
using Selsatia.BaseSystem.Url.Version;
using Selsatia.Service.Configuration.ChangeLog;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Data.Factory;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Event.Args.Builder;
using Selsatia.Service.Configuration.Event.Collector;
using Selsatia.Service.Configuration.Service.Data;
using Selsatia.Service.Configuration.Service.Element;
using Selsatia.Service.Configuration.Service.Move.Manipulator;
using Selsatia.Service.Configuration.Xml;
using Selsatia.Service.Configuration.Xml.Parser;

namespace Selsatia.Service.Configuration.Service.Move
{
    public class XmlEntityMoveService : IEntityMoveService
    {
        // ReSharper disable once InconsistentNaming
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(XmlEntityMoveService));

        private readonly IDataContext dataContext;
        private readonly IXmlEntityImportService importService;
        private readonly IDocumentParser documentParser;
        /// <summary>
        /// Passed inverted as the third Import argument, so the default false passes true.
        /// </summary>
        private readonly bool flatImport;
        /// <summary>
        /// Optional; when null, no change events are queued.
        /// </summary>
        private readonly IEventCollector eventCollection;

        public XmlEntityMoveService(IDataContext dataContext, IXmlEntityImportService importService,
            IDocumentParser documentParser, bool flatImport = false, IEventCollector eventCollection = null)
        {
            if (dataContext == null) throw new ArgumentNullException("dataContext");
            if (importService == null) throw new ArgumentNullException("importService");
            if (documentParser == null) throw new ArgumentNullException("documentParser");

            this.dataContext = dataContext;
            this.importService = importService;
            this.documentParser = documentParser;
            this.flatImport = flatImport;
            this.eventCollection = eventCollection;
        }

        /// <summary>
        /// Moves a resource from one url to another.
        /// </summary>
        /// <param name="fromUrl">Url to the resource to move</param>
        /// <param name="toCollectionUrl">Collection url where the resource should be move to</param>
        /// <returns>Uri to the new resource location</returns>
        public Uri Move(Uri fromUrl, Uri toCollectionUrl)
        {
            Uri url = null;
            // Taken once so both queued events carry the same UTC timestamp.
            DateTime now = DateTime.Now.ToUniversalTime();

            // Do all the database writes in a single transaction, so we decrease
            // disk access time.
            dataContext.BeginTransaction(TransactionType.Write);

            // All work after BeginTransaction sits in this try, so any failure, including URL
            // parsing, ends in Rollback.
            try
            {
                // Object with move source url
                RestUri fromRestUri = RestUri.FromUri(fromUrl);
                // Object with move destination url
                RestUri toCollectionRestUri = RestUri.FromUri(toCollectionUrl);

                // Start creating new undo/redo operation
                if (dataContext.UndoStack != null)
                {
                    // Skipped when the context has no undo stack; otherwise it is opened before
                    // the import writes anything.
                    dataContext.StartNewUndoOperation();
                }

                // Check if import possible
                if (!this.importService.CanImport(fromRestUri, toCollectionRestUri))
                {
                    // Thrown inside the try, so it is logged and the transaction rolled back
                    // before it reaches the caller.
                    throw new ModelException(fromUrl.ToString(),
                        "Source collection has not enough room for child entities of the entity to be moved.");
                }

                // Do the import
                ImportResult result = this.importService.Import(fromRestUri, toCollectionRestUri, !this.flatImport);

                // Handle result
                if (result != null)
                {
                    /* ChangeLog creation */
                    using (IChangeLog changeLog = this.dataContext.CreateBuildEventedChangeLog(fromRestUri.ProjectUrl))
                    {
                        // With a null change log the entry is skipped, but the move still commits.
                        if (changeLog != null)
                        {
                            // The names stay empty when a parent cannot be loaded or is not an
                            // XmlEntity.
                            string oldParentEntityName = String.Empty;
                            string newParentEntityName = String.Empty;

                            IDocumentPersistence persistence = dataContext.CreateDocumentPersistence();
                            // The old parent is two levels above the source URL (entity, then its
                            // collection, then the owner). The new parent is one level above the
                            // target, because that URL already names a collection.
                            XmlEntity oldParentEntity = persistence.GetEntity(
                                fromRestUri.ParentResourceUrl.ParentResourceUrl) as XmlEntity;
                            XmlEntity newParentEntity = persistence.GetEntity(
                                RestUri.FromUri(toCollectionUrl).ParentResourceUrl) as XmlEntity;

                            // Collecting additional informations
                            if (oldParentEntity != null)
                            {
                                oldParentEntityName = this.documentParser.Parse(oldParentEntity.Content).Name;
                            }

                            if (newParentEntity != null)
                            {
                                newParentEntityName = this.documentParser.Parse(newParentEntity.Content).Name;
                            }

                            // Creating the change log entry
                            changeLog.CreateChangeLogMoveEntry(result.ImportedEntity.Url.ToString(),
                                this.documentParser.Parse(result.ImportedEntity.Content).Name,
                                oldParentEntityName, newParentEntityName);
                        }
                    }

                    if (this.eventCollection != null)
                    {
                        // The source entity is reported as deleted and the imported one as
                        // created, each tagged with its own version as etag.
                        EntityChangedEventArgsBuilder builderImporting = new EntityChangedEventArgsBuilder()
                            .WithAction(result.ImportingEntity.Id, RestUri.FromUri(fromRestUri), ChangeAction.Delete)
                            .WithChangedTime(now)
                            .WithEtag(result.ImportingEntity.Version.Value);
                        this.eventCollection.AddItem(builderImporting.Build());

                        EntityChangedEventArgsBuilder builderImported = new EntityChangedEventArgsBuilder()
                            .WithAction(result.ImportedEntity.Id, RestUri.FromUri(result.ImportedEntity.Url),
                                ChangeAction.Create)
                            .WithChangedTime(now)
                            .WithEtag(result.ImportedEntity.Version.Value);
                        this.eventCollection.AddItem(builderImported.Build());
                    }

                    // Commit comes only after the change log and events are built, so a failure in
                    // either rolls the whole move back through the catch.
                    dataContext.Commit();
                    url = result.ImportedEntity.Url;
                }
                else
                {
                    // A null import result is not treated as an error: nothing is kept and Move
                    // returns null.
                    dataContext.Rollback();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                // Rolling back before rethrowing keeps the transaction from staying open; the bare
                // throw keeps the original stack trace.
                dataContext.Rollback();
                throw;
            }

            // Null unless the import returned a result and the transaction committed.
            return url;
        }
    }
}
