using System;
using System.Linq;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.Data.Query;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.Service.DataModel;
using Selsatia.Service.Configuration.Service.Move.Manipulator;

namespace Selsatia.Service.Configuration.Service.Move
{
    /// <summary>
    /// Moves a document, keeping its id, into another entity collection: the entity gets the
    /// target's URL, parent and collection, and with recursive every document below it gets its
    /// URL moved along.
    /// </summary>
    public class XmlEntityImportService : IXmlEntityImportService
    {
        private readonly IDataContext dataContext;
        private readonly IDataModelService dataModelService;
        private readonly IEntityManipulator<XmlEntity> entityManipulator;
        private readonly IEntityKeyFactory entityKeyFactory;

        public XmlEntityImportService(IDataContext dataContext, IDataModelService dataModelService, IEntityManipulator<XmlEntity> entityManipulator, IEntityKeyFactory entityKeyFactory)
        {
            this.dataContext = dataContext;
            this.dataModelService = dataModelService;
            this.entityManipulator = entityManipulator;
            this.entityKeyFactory = entityKeyFactory;
        }

        public bool CanImport(RestUri entityUrl, RestUri targetCollectionUrl)
        {
            var collection = dataModelService.Get(targetCollectionUrl)?.GetCollection(targetCollectionUrl.ToString()) as ModifiableCollection;
            if (collection == null || collection.Access == Access.Read)
            {
                return false;
            }

            using (var repository = dataContext.FindXmlRepository(targetCollectionUrl.ToString()))
            {
                return collection.Multiplicity.IsUnbounded || repository.EntityCount() < collection.Multiplicity.Value;
            }
        }

        public ImportResult Import(RestUri entityUrl, RestUri targetCollectionUrl, bool recursive)
        {
            XmlEntity importing;
            using (var source = dataContext.FindXmlRepository(entityUrl.ToString()))
            {
                importing = source.GetById(entityKeyFactory.FromUrl(entityUrl));
            }

            if (importing == null)
            {
                return null;
            }

            var oldUrl = importing.Url.ToString();
            var newUrl = targetCollectionUrl.AppendId(entityUrl.UriPart).ToString();
            var moved = new XmlEntity(importing.Id, importing.Content, importing.Created, importing.LastModified, new Uri(newUrl, UriKind.RelativeOrAbsolute));
            if (entityManipulator != null)
            {
                moved = entityManipulator.Manipulate(moved);
            }

            XmlEntity imported;
            using (var target = dataContext.FindXmlRepository(targetCollectionUrl.ToString()))
            {
                imported = target.Import(moved);
            }

            if (recursive)
            {
                var children = dataContext.CreateQueryableDocumentRepository().Get(new QueryBuilder<EntityColumnProvider>(new EntityColumnProvider()).Where(c => c.Url).StartsWith(oldUrl + "/").Build()).ToList();
                foreach (var child in children)
                {
                    var childUrl = newUrl + child.Url.ToString().Substring(oldUrl.Length);
                    using (var repository = dataContext.FindXmlRepository(childUrl))
                    {
                        repository.Import(new XmlEntity(child.Id, child.Content, child.Created, child.LastModified, new Uri(childUrl, UriKind.RelativeOrAbsolute)));
                    }
                }
            }

            return new ImportResult(importing, imported);
        }
    }
}
