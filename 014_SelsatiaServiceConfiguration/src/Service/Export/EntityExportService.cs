using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Queryable;
using Selsatia.BaseSystem.Dto.Association;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Data.Query;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.EntityContainer;
using Selsatia.Service.Configuration.Handler.Export;
using Selsatia.Service.Configuration.Service.DataModel;
using ICollection = Selsatia.Service.Configuration.DataModel.ICollection;

namespace Selsatia.Service.Configuration.Service.Export
{
    /// <summary>
    /// Writes each base URL's entity, and with recursive everything below it, into the container:
    /// documents and files parents first, then the associations among them. Collections the export
    /// filter drops are left out; a row counts as a file when it sits in a file collection.
    /// </summary>
    public class EntityExportService : IEntityExportService
    {
        private readonly IDataContextFactory dataContextFactory;
        private readonly IDataModelService dataModelService;
        private readonly IExportCollectionFilter exportCollectionFilter;
        private readonly ILinkFactory linkFactory;
        private readonly Func<IQueryBuilder<EntityColumnProvider>> queryBuilderCreator;
        private readonly Func<IQueryBuilder<AssociationColumnProvider>> associationQueryBuilderCreator;

        public EntityExportService(IDataContextFactory dataContextFactory, IDataModelService dataModelService, IExportCollectionFilter exportCollectionFilter, ILinkFactory linkFactory, Func<IQueryBuilder<EntityColumnProvider>> queryBuilderCreator, Func<IQueryBuilder<AssociationColumnProvider>> associationQueryBuilderCreator)
        {
            this.dataContextFactory = dataContextFactory;
            this.dataModelService = dataModelService;
            this.exportCollectionFilter = exportCollectionFilter;
            this.linkFactory = linkFactory;
            this.queryBuilderCreator = queryBuilderCreator;
            this.associationQueryBuilderCreator = associationQueryBuilderCreator;
        }

        public void Export(EntityExportParameter parameter, IEntityContainer entityContainer)
        {
            var dataContext = dataContextFactory.CreateWithoutUndo();
            try
            {
                foreach (var baseUrl in parameter.BaseUrls)
                {
                    var url = baseUrl.Item1.TrimBase();
                    var dataModel = dataModelService.Get(baseUrl.Item1.TrimmedBaseUri());
                    var collections = exportCollectionFilter.Filter(Traverse(dataModel.GetRootCollections())).ToList();
                    var documentCollections = new HashSet<string>(collections.OfType<EntityCollection>().Select(c => c.Uid));
                    var fileCollections = new HashSet<string>(collections.OfType<FileCollection>().Select(c => c.Uid));
                    var query = Select(queryBuilderCreator().Where(columns => columns.Url), url, baseUrl.Item2);
                    var entities = dataContext.CreateQueryableDocumentRepository().Get(query).Cast<IDomainEntity>()
                        .Where(entity => entity.Url.ToString() == url || documentCollections.Contains(entity.CollectionUid))
                        .Concat(dataContext.CreateQueryableFileRepository().Get(query).Cast<IDomainEntity>().Where(entity => fileCollections.Contains(entity.CollectionUid)))
                        .OrderBy(entity => entity.Url.ToString().Length)
                        .Cast<IEntity>()
                        .ToList();
                    entities.ForEach(entityContainer.Add);

                    var ids = new HashSet<string>(entities.Select(entity => entity.Id.Value));
                    dataContext.CreateAssociationRepository().Get(Select(associationQueryBuilderCreator().Where(columns => columns.Url), url, baseUrl.Item2))
                        .Where(association => association.Ends.All(end => ids.Contains(end.Id.Value)))
                        .ToList()
                        .ForEach(association => entityContainer.Add(linkFactory.Create(association)));
                }
            }
            finally
            {
                dataContextFactory.DisposeContext(dataContext);
            }
        }

        private static IQuery Select<T>(IQueryBuilder<T> urlColumn, string url, bool recursive) where T : IColumnProvider
        {
            return (recursive ? urlColumn.StartsWith(url) : urlColumn.Equals(url)).Build();
        }

        private static IEnumerable<ICollection> Traverse(IEnumerable<ICollection> collections)
        {
            return collections.SelectMany(collection => new[] { collection }.Concat(Traverse(collection.Children ?? Enumerable.Empty<ICollection>())));
        }
    }
}
