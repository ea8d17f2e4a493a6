using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.File;
using Selsatia.BaseSystem.Data.Queryable;
using Selsatia.BaseSystem.Rest;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.Data.Query;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Event.Args.Builder;
using Selsatia.Service.Configuration.Service.DataModel;

namespace Selsatia.Service.Configuration.Service.Data
{
    /// <summary>
    /// Stores and reads the files of the file collections, as the document persistence does for
    /// documents.
    /// </summary>
    public class FilePersistence : EntityPersistenceTemplate, IFilePersistence
    {
        private readonly IDataContext dataContext;
        private readonly IEntityKeyFactory entityKeyFactory;
        private readonly Func<IQueryBuilder<EntityColumnProvider>> queryBuilderCreator;

        public FilePersistence(IDataContext dataContext, IDataModelService dataModelService, IEntityKeyFactory entityKeyFactory, Func<IQueryBuilder<EntityColumnProvider>> queryBuilderCreator)
            : base(dataModelService)
        {
            this.dataContext = dataContext;
            this.entityKeyFactory = entityKeyFactory;
            this.queryBuilderCreator = queryBuilderCreator;
        }

        public IFileEntity Insert(RestUri url, Stream content)
        {
            var collection = (ModifiableCollection)DataModelService.Get(url).GetCollection(url.ToString());
            ThrowExceptionWhenCollectionIsNotWriteable(url, collection);
            var entityUrl = url.Type == RestUriParser.ResourceType.Collection ? url.AppendId(Guid.NewGuid().ToString()) : url;
            var now = DateTime.UtcNow;
            var entity = new FileEntity(entityKeyFactory.FromUrl(entityUrl), now, now, entityUrl, collection.Uid, null, content);
            Insert(entity);
            return entity;
        }

        public IFileEntity Update(RestUri url, Stream content)
        {
            using (var repository = dataContext.FindFileRepository(url.ToString()))
            {
                var id = entityKeyFactory.FromUrl(url);
                var existing = repository.GetById(id);
                if (existing == null)
                {
                    throw new Configuration.Data.ResourceNotFoundException(url.ToString(), "file to be updated was not found in the repository");
                }

                existing.Content = content;
                repository.Update(existing);
                return repository.GetById(id);
            }
        }

        public void Insert(IFileEntity fileEntity)
        {
            using (var repository = dataContext.FindFileRepository(fileEntity.Url.ToString()))
            {
                repository.Insert(fileEntity);
            }
        }

        public Stream GetContent(RestUri url)
        {
            using (var repository = dataContext.FindFileRepository(url.ToString()))
            {
                return repository.GetContent(entityKeyFactory.FromUrl(url));
            }
        }

        public override bool Exists(RestUri url)
        {
            try
            {
                using (var repository = dataContext.FindFileRepository(url.ToString()))
                {
                    return repository.Exists(entityKeyFactory.FromUrl(url));
                }
            }
            catch (Configuration.Data.ResourceNotFoundException)
            {
                return false;
            }
        }

        public override IEnumerable<IEntity> Get(RestUri url, ICollection collection)
        {
            var queryBuilder = queryBuilderCreator();
            queryBuilder.Where(cp => cp.CollectionUid).Equals(collection.Uid);
            if (!string.IsNullOrEmpty(url.ToString()))
            {
                queryBuilder.Where(cp => cp.Url).StartsWith(url.TrimBase());
            }

            return dataContext.CreateQueryableFileRepository().Get(queryBuilder.Build()).Cast<IEntity>();
        }

        protected override IEnumerable<IEntity> GetCollectionConcrete(RestUri url, ICollection collection) => Get(url, collection);

        protected override IEntity GetEntityConcrete(RestUri url, ICollection collection)
        {
            using (var repository = dataContext.FindFileRepository(url.ToString()))
            {
                return repository.GetById(entityKeyFactory.FromUrl(url));
            }
        }

        protected override void DeleteConcrete(RestUri url, IEventCollection eventCollection, ICollection collection)
        {
            var id = entityKeyFactory.FromUrl(url);
            eventCollection?.Add(new EntityChangedEventArgsBuilder().WithAction(id, url, ChangeAction.Delete).WithChangedTime(DateTime.Now).Build());
            using (var repository = dataContext.FindFileRepository(url.ToString()))
            {
                repository.DeleteById(id);
            }
        }
    }
}
