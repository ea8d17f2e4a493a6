using System.Collections.Generic;
using System.Linq;
using Selsatia.BaseSystem.Data.Filter;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.Filter;

namespace Selsatia.Service.Configuration.Data.Filter
{
    /// <summary>
    /// Gives a collection of the built-in data model the content filters of its entity type.
    /// </summary>
    public class ContentFilterProvider : IContentFilterProvider
    {
        private readonly IDataModel dataModel;
        private readonly IEnumerable<ProjectPasswordEncryptionFilter> filters = new[] { new ProjectPasswordEncryptionFilter() };

        public ContentFilterProvider(IDataModelFactory dataModelFactory)
        {
            this.dataModel = dataModelFactory.CreateBuiltIn();
        }

        public IEnumerable<IXmlEntityContentFilter> Get(string uid)
        {
            var collection = this.dataModel.GetCollectionByUid(uid) as EntityCollection;
            return this.filters.Where(filter => collection != null && filter.Type.Value == collection.EntityType).ToList();
        }
    }
}
