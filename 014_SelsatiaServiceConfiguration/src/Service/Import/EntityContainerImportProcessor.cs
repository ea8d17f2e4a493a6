/*
 * Writes the entries of an entity container into a data context's reconstruction repository.
 * Association entries are inserted directly. Other entries are resolved to their collection
 * through the data model and become file entities or XML entities, and project entities first run
 * a named batch operation. When an event collection is passed, it collects an association-create
 * event for each association and one collection-reset event per affected collection. The optional
 * memory dumper records each entry's url before it is processed.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.Data.File;
using Selsatia.BaseSystem.Data.Reconstruction;
using Selsatia.BaseSystem.Dto.Association;
using Selsatia.BaseSystem.ExtensionMethods;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Event.Args.Builder;
using Selsatia.Service.Configuration.EntityContainer;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.Service.Batch;
using Selsatia.Service.Configuration.Service.DataModel;
using Selsatia.Service.Configuration.Handler;
using Selsatia.Service.Configuration.Handler.ChangesEvent;

#endregion

namespace Selsatia.Service.Configuration.Service.Import {
	public class EntityContainerImportProcessor : IEntityContainerImportProcessor {
		private readonly IEntityKeyFactory entityKeyFactory;
		private readonly IDataModelService dataModelService;
		private readonly Func<string, IBatchOperation> batchOperationCreator;
		/// <summary>
		/// May be null; dumping is then skipped.
		/// </summary>
		private readonly MemoryDumper memoryDumper;

		public EntityContainerImportProcessor(IEntityKeyFactory entityKeyFactory,
			IDataModelService dataModelService, Func<string, IBatchOperation> batchOperationCreator, MemoryDumper memoryDumper = null) {
			this.entityKeyFactory = entityKeyFactory;
			this.dataModelService = dataModelService;
			this.batchOperationCreator = batchOperationCreator;
			this.memoryDumper = memoryDumper;
		}

		public void Import(IEntityContainerReader reader, IDataContext dataContext) {
			// Passing a null event collection imports without recording any events.
			Import(reader, dataContext, null);
		}

		public void Import(IEntityContainerReader reader, IDataContext dataContext, IEventCollection eventCollection) {
			// Entries are processed in the reader's order against the same data context. Nothing
			// is caught here, so the first failing entry stops the import and its exception
			// propagates.
			reader.GetEntries().Foreach(entry => ImportEntry(entry, dataContext, eventCollection));
		}

		public void ImportEntry(IEntry entry, IDataContext dataContext, IEventCollection eventCollection) {
			if (memoryDumper != null) {
				memoryDumper.Dump($"Import;{entry.Url}");
			}


			if (entry is IAssociationEntry) {
				var association = ((IAssociationEntry) entry).Association;
				dataContext.CreateReconstructionRepository().Insert(association);

				if (eventCollection != null) {
					CreateAssociationChangeEvent(eventCollection, association);
				}
			} else {
				ImportEntity(entry, dataContext, eventCollection);
			}
		}

		/// <summary>
		/// The create event is stamped with local time (DateTime.Now).
		/// </summary>
		private static void CreateAssociationChangeEvent(ICollection<ResourceChangedEventArgs> eventCollection, ILink association) {
			var args = new AssociationChangedEventArgsBuilder()
				.WithAction(association, ChangeAction.Create)
				.WithChangedTime(DateTime.Now)
				.Build();

			eventCollection.Add(args);
		}

		/// <summary>
		/// Checks by url equality, so repeated imports into one collection share a single reset
		/// event.
		/// </summary>
		private static bool IsEventWithSameCollectionUrlAlreadyExisting(IEnumerable<ResourceChangedEventArgs> eventCollection, RestUri collectionUrl) {
			return eventCollection.Any(ev => ev.Url.Equals(collectionUrl));
		}

		private void ImportEntity(IEntry entry, IDataContext dataContext, IEventCollection eventCollection) {
			IReconstructionRepository reconstructionRepository = dataContext.CreateReconstructionRepository();
			// The collection is resolved from the entry's url through the data model.
			ICollection collection = dataModelService.Get(entry.Url).GetCollection(entry.Url.ToString());

			// Entries whose collection is neither a file nor an entity collection are passed over
			// with no insert and no event. File entities raise no event either.
			if (collection is FileCollection) {
				var fileEntity = CreateFileEntity(entry as IStreamEntry, collection);
				reconstructionRepository.Insert(fileEntity);
			} else if (collection is EntityCollection) {
				var entity = CreateEntity(entry as ITextEntry, collection);

				// A project entity runs the batch operation on the same data context before the
				// entity itself is inserted.
				if (entity.CollectionUid == Definitions.ProjectEntityCollectionUid) {
					HandleDataModelInsert(entry, dataContext);
				}

				reconstructionRepository.Insert(entity);

				if (eventCollection != null) {
					CreateChangedEvent(eventCollection, entity);
				}
			}
		}

		private void HandleDataModelInsert(IEntry entry, IDataContext dataContext) {
			// The operation is obtained by name from the injected creator on every call.
			var op = batchOperationCreator("DataModelCacheInsertProjectBatchOperation");
			op.Execute(entry, dataContext);
		}

		/// <summary>
		/// The event targets the entity's parent collection. For example, ten entities imported
		/// into one collection add only one CollectionResetEventArgs, stamped with UTC time.
		/// </summary>
		private void CreateChangedEvent(ICollection<ResourceChangedEventArgs> eventCollection, XmlEntity entity) {
			RestUri theUrl = RestUri.FromUri(entity.Url).ParentResourceUrl;

			if (!IsEventWithSameCollectionUrlAlreadyExisting(eventCollection, theUrl)) {
				eventCollection.Add(new CollectionResetEventArgsBuilder().
					WithChangedTime(DateTime.UtcNow).
					WithUrl(theUrl).
					Build());
			}
		}

		/// <summary>
		/// The text content is parsed as XML, so malformed content throws from XDocument.Load. Only
		/// the root element's string is stored. The parent key is set only when the url has a
		/// ParentId and is null otherwise.
		/// </summary>
		private XmlEntity CreateEntity(ITextEntry textEntry, ICollection collection) {
			using(Stream stream = GenerateStreamFromString(textEntry.Content)) {
				XDocument doc = XDocument.Load(stream);
				return new XmlEntity(entityKeyFactory.FromUrl(textEntry.Url), doc.Root.ToString(), DateTime.MinValue, DateTime.MinValue,
					textEntry.Url, collection.Uid, textEntry.Url.ParentId != null ? entityKeyFactory.FromUrl(textEntry.Url.ParentEntityUrl) : null);
			}
		}

		private IFileEntity CreateFileEntity(IStreamEntry entry, ICollection collection) {
			// The parent key is always computed from ParentEntityUrl, unlike CreateEntity.
			return new FileEntity(entityKeyFactory.FromUrl(entry.Url), DateTime.UtcNow, DateTime.MinValue, entry.Url, collection.Uid,
					entityKeyFactory.FromUrl(entry.Url.ParentEntityUrl), entry.Content);;
		}

		/// <summary>
		/// The writer is flushed and left undisposed, because disposing it would also close the
		/// returned stream. The position is reset so the reader starts at the first byte. The
		/// caller disposes the stream.
		/// </summary>
		private Stream GenerateStreamFromString(string s) {
			var stream = new MemoryStream();
			var writer = new StreamWriter(stream);
			writer.Write(s);
			writer.Flush();
			stream.Position = 0;
			return stream;
		}
	}
}
