/*
 * Keeps XML entities as rows of one table, scoped to the collection uid and parent key given at
 * construction. Reads map fixed column ordinals into XmlEntity objects. Insert and update parse
 * the content as XML first and run matching filters under a shared lock before and after the
 * write. Import overwrites an existing row, stamping the current UTC time as last modified.
 */
namespace Selsatia.Service.Configuration.Data
{
	using Selsatia.BaseSystem.Data;
	using Selsatia.BaseSystem.Data.Common;
	using Selsatia.BaseSystem.Data.Document;
	using Selsatia.BaseSystem.Repository;
	using Selsatia.Service.Configuration.Data.Query;
	using Selsatia.Service.Configuration.Xml.Parser;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Xml.Linq;
	using Selsatia.BaseSystem.Data.Filter;
	using Selsatia.BaseSystem.ExtensionMethods;

	public class SqliteXmlRepository : SqliteEntityRepositoryBase, IXmlEntityRepository
	{
		private readonly IDocumentParser documentParser;

		/// <summary>
		/// Replaced as a whole; null means no filters run, since every call site uses a
		/// null-conditional.
		/// </summary>
		private IEnumerable<IXmlEntityContentFilter> filters;
		private readonly object propertyAccessMutex = new object();

		public SqliteXmlRepository(IDbConnection connection, string tableName, IDocumentParser documentParser, string collectionUid = null, EntityKey parentId = null)
			: base(connection, tableName, collectionUid, parentId)
		{
			this.documentParser = documentParser;
		}

		public IEnumerable<IXmlEntityContentFilter> Filters
		{
			get => filters;
			set
			{
				// Filter passes hold this same lock, so a new set is only installed between
				// passes, never partway through one.
				lock (propertyAccessMutex)
				{
					filters = value;
				}
			}
		}

		public void Create(bool overwriteExisting)
		{
		}

		public void Delete(XmlEntity xmlEntity)
		{
			this.DeleteById(xmlEntity.Id);
		}

		public void Dispose()
		{
		}

		public XmlEntity GetById(EntityKey id)
		{
			XmlEntity entity = null;

			using (var command = CreateSelectByIdCommand(id))
			using (var reader = command.ExecuteReader())
			{
				if (reader.Read())
				{
					// Ordinals map as 0 created, 1 last modified, 2 url, 3 collection uid, 4
					// parent id, 5 content; both timestamps are converted to UTC, a NULL
					// collection uid falls back to this repository's and a NULL parent id yields
					// null.
					entity = new XmlEntity(id, reader.GetString(5), reader.GetDateTime(0).ToUniversalTime(), reader.GetDateTime(1).ToUniversalTime(), new Uri(reader.GetString(2), UriKind.RelativeOrAbsolute), reader.IsDBNull(3) ? CollectionUid : reader.GetString(3), reader.IsDBNull(4) ? null : new EntityKeyString(reader.GetString(4)));
				}
			}

			return entity;
		}

		public string GetContent(EntityKey id) => this.GetContentById(id);

		public IEnumerator<XmlEntity> GetEnumerator() => this.FindCollectionEntities().GetEnumerator();

		public XmlEntity Insert(XmlEntity entity)
		{
			// Malformed XML throws here, before any filter runs or any row is written.
			var xDocument = XDocument.Parse(entity.Content);

			lock (propertyAccessMutex)
			{
				// Filters receive the raw content string, not the parsed document, and a filter
				// listing several operations runs once if any matches.
				filters?.Where(f => f.TargetOperations.Any(op => op.Equals(Operation.BeforeInsert))).Foreach(f => f.Execute(entity.Content));
			}

			// Only the root element is stored, so any XML declaration in the content is dropped.
			InsertRow(entity.Id.Value, entity.Url, entity.Created, xDocument.Root.ToString());
			
			lock (propertyAccessMutex)
			{
				filters?.Where(f => f.TargetOperations.Any(op => op.Equals(Operation.AfterInsert))).Foreach(f => f.Execute(entity.Content));
			}

			// The passed-in instance is mutated and returned, re-homed to this repository's parent
			// and collection.
			entity.ParentId = ParentId;
			entity.CollectionUid = CollectionUid;

			return entity;
		}

		public XmlEntity Update(XmlEntity xmlEntity) => UpdateById(xmlEntity.Id, xmlEntity.Content);

		public XmlEntity UpdateById(EntityKey id, string content)
		{
			if (content == null)
			{
				throw new ArgumentNullException(nameof(content));
			}

			var xDocument = XDocument.Parse(content);

			lock (propertyAccessMutex)
			{
				// BeforeUpdate filters run before the existence check, so they also run for an id
				// that then fails.
				filters?.Where(f => f.TargetOperations.Any(op => op.Equals(Operation.BeforeUpdate))).Foreach(f => f.Execute(content));
			}

			var currentEntity = GetById(id);
			if (currentEntity == null)
			{
				throw new ObjectCacheException(ObjectCacheException.ExceptionReason.AttemptToUpdateNonexisting);
			}

			// Last modified is read from the document content through the parser, not taken from
			// the clock.
			var solutionDocument = documentParser.Parse(xDocument.Root);
			UpdateRow(id, solutionDocument.LastModified, xDocument.ToString());

			lock (propertyAccessMutex)
			{
				filters?.Where(f => f.TargetOperations.Any(op => op.Equals(Operation.AfterUpdate))).Foreach(f => f.Execute(content));
			}

			// Created and url come from the stored row; the content is the same text just written.
			var updatedEntity = new XmlEntity(id, xDocument.ToString(), currentEntity.Created, solutionDocument.LastModified, currentEntity.Url, CollectionUid, ParentId);

			return updatedEntity;
		}

		public XmlEntity Import(XmlEntity entity)
		{
			var nowUtc = DateTime.UtcNow;
			var document = documentParser.Parse(entity.Content);
			document.LastModified = nowUtc;

			// Only an existing row is updated; zero affected rows means an unknown id and throws
			// instead of inserting.
			using (var command = CreateUpdateOnImportCommand(entity.Id, nowUtc, entity.Url, ParentId, CollectionUid, entity.Content))
			{
				if (command.ExecuteNonQuery() < 1)
				{
					throw new ObjectCacheException(ObjectCacheException.ExceptionReason.AttemptToUpdateNonexisting);
				}
			}

			return new XmlEntity(entity.Id, entity.Content, entity.Created, nowUtc, entity.Url, CollectionUid, ParentId);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.GetEnumerator();

		private IDbCommand CreateUpdateOnImportCommand(EntityKey primaryId, DateTime lastModified, Uri url, EntityKey newParentId, string collectionUid, string content)
		{
			var updateCommand = Connection.CreateCommand();

			updateCommand.CommandType = CommandType.Text;
			// The table name is interpolated because identifiers can't be bound as parameters;
			// every value goes through a named parameter.
			updateCommand.CommandText = $"UPDATE {TableName} SET url=@url, parentid=@parentid, collectionuid=@collectionuid, lastmodified=@lastmodified, content=@content WHERE (id=@id)";

			var idParameter = updateCommand.CreateParameter();
			idParameter.ParameterName = "@id";
			idParameter.Value = primaryId.Value;
			updateCommand.Parameters.Add(idParameter);

			var parentIdParameter = updateCommand.CreateParameter();
			parentIdParameter.ParameterName = "@parentid";
			parentIdParameter.Value = newParentId?.Value;
			updateCommand.Parameters.Add(parentIdParameter);

			var lastModifiedParameter = updateCommand.CreateParameter();
			lastModifiedParameter.ParameterName = "@lastmodified";
			lastModifiedParameter.Value = lastModified;
			updateCommand.Parameters.Add(lastModifiedParameter);

			var collectionUidParameter = updateCommand.CreateParameter();
			collectionUidParameter.ParameterName = "@collectionuid";
			collectionUidParameter.Value = collectionUid;
			updateCommand.Parameters.Add(collectionUidParameter);

			var contentParameter = updateCommand.CreateParameter();
			contentParameter.ParameterName = "@content";
			contentParameter.Value = content;
			updateCommand.Parameters.Add(contentParameter);

			var urlParameter = updateCommand.CreateParameter();
			urlParameter.ParameterName = "@url";
			// Stored as a string; the readers parse it back with RelativeOrAbsolute.
			urlParameter.Value = url.ToString();
			updateCommand.Parameters.Add(urlParameter);

			return updateCommand;
		}

		/// <summary>
		/// As an iterator, no command runs until enumeration starts, and the reader and command are
		/// disposed only when enumeration ends or the enumerator is disposed, so the connection
		/// must stay usable throughout.
		/// </summary>
		private IEnumerable<XmlEntity> FindCollectionEntities()
		{
			using (var selectCommand = CreateSelectEntitiesCommand())
			using (var reader = selectCommand.ExecuteReader())
			{
				while (reader.Read())
				{
					// Same mapping as GetById shifted by one, with the id at ordinal 0 and content
					// at 6.
					yield return new XmlEntity(new EntityKeyString(reader.GetString(0)), reader.GetString(6), reader.GetDateTime(1).ToUniversalTime(), reader.GetDateTime(2).ToUniversalTime(), new Uri(reader.GetString(3), UriKind.RelativeOrAbsolute), reader.IsDBNull(4) ? CollectionUid : reader.GetString(4), reader.IsDBNull(5) ? null : new EntityKeyString(reader.GetString(5)));
				}
			}
		}
	}
}
