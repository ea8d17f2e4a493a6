/*
 * Builds a LinkEnd by looking up the URI in the data model to find which entity type the target
 * collection holds.
 */
using Selsatia.BaseSystem.Dto.Association;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.Dto;
using Selsatia.Service.Configuration.Service.DataModel;

namespace Selsatia.Service.Configuration.Dto.Association
{
    public class LinkEndFactory : ILinkEndFactory
    {
        private readonly IDataModelService dataModelService;
        
        public LinkEndFactory(IDataModelService dataModelService)
        {
            this.dataModelService = dataModelService;
        }

        /// <summary>
        /// The collection is found by the URI's full string in the model for that URI. The cast
        /// throws InvalidCastException if that collection is not an EntityCollection.
        /// </summary>
        public LinkEnd Create(RestUri uri, string id, string sortIndex)
        {
            var collection = (EntityCollection)this.dataModelService.Get(uri).GetCollection(uri.ToString());
            return new LinkEnd(uri, id, collection.EntityType, sortIndex);
        }
    }
}
