/*
 * Runs a complete container import inside one write transaction and publishes the resulting change
 * events. Import opens an undo-less data context and lets the import processor fill a fresh event
 * collection. It then publishes that collection and commits. Any failure rolls the transaction
 * back and is rethrown as ImportModelException, and the context is disposed in every case.
 */
using System;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Event.Extended;
using Selsatia.Service.Configuration.EntityContainer;

namespace Selsatia.Service.Configuration.Service.Import {
	public class EntityImportService : IEntityImportService {
		private readonly IDataContextFactory dataContextFactory;
		private readonly IEntityContainerImportProcessor entityContainerImportProcessor;
		private readonly Func<EventSource, IEventCollection> eventCollectionCreator;
		private IEventFactory<IEventCollection> eventFactory;

		public EntityImportService(IDataContextFactory dataContextFactory, IEntityContainerImportProcessor entityContainerImportProcessor,
			Func<EventSource, IEventCollection> eventCollectionCreator,
			IEventFactory<IEventCollection> eventFactory) {
			this.dataContextFactory = dataContextFactory;
			this.entityContainerImportProcessor = entityContainerImportProcessor;
			this.eventCollectionCreator = eventCollectionCreator;
			this.eventFactory = eventFactory;
		}

		public IEventCollection Import(IEntityContainerReader containerReader, string fileName = null, string userName = null) {
			IDataContext dataContext = dataContextFactory.CreateWithoutUndo(null);

			// The collection is created with EventSource.NotSet. This same collection is returned
			// to the caller and published.
			var eventCollection = eventCollectionCreator(EventSource.NotSet);

			try {
				dataContext.BeginTransaction(TransactionType.Write);

				entityContainerImportProcessor.Import(containerReader, dataContext, eventCollection);

				// Publishing happens before Commit, so subscribers receive the events while the
				// transaction is still open. If the commit then throws, the catch below rolls back
				// changes whose events have already been sent.
				FireEventCollection(eventCollection);

				dataContext.Commit();
			} catch (Exception e) {
				dataContext.Rollback();
				// The original exception is kept as the inner exception, and its message is
				// appended to the new one.
				throw new ImportModelException(string.Format("Import failed -> {0}", e.Message), e);
			} finally {
				dataContextFactory.DisposeContext(dataContext);
			}

			return eventCollection;
		}

		private void FireEventCollection(IEventCollection eventCollection) {
			// A fresh event object is obtained for each publish and disposed right after it.
			using (var evt = eventFactory.GetEvent()) {
				evt.Publish(new[] { eventCollection });
			}
		}
	}

	/// <summary>
	/// Thrown by Import for any failure during an import. It wraps the underlying exception.
	/// </summary>
	public class ImportModelException : Exception {
		public ImportModelException(string message) : base(message) {
		}

		public ImportModelException(string message, Exception innerException) : base(message, innerException) {
		}
	}
}
