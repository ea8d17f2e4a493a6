/*
 * Creates, reads and deletes associations between entities through the association repository of
 * one data context, checking URLs and the data model before anything is written. An insert takes
 * the source entity from the association URL's parent, looks up the association and target
 * collections in the data model, and enforces bounded multiplicities. It then skips duplicate
 * links and records each new association in the context's association cache. Reads go through the
 * same context, either by id, by parent entity and association uid, or by querying associations
 * and filtering them on their end URIs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autofac;

using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Association;
using Selsatia.BaseSystem.Data.KeyPersistence;
using Selsatia.BaseSystem.Data.Queryable;
using Selsatia.BaseSystem.Helper;
using Selsatia.BaseSystem.Rest;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.Data.Query;
using Selsatia.Service.Configuration.DataModel;
using static Selsatia.Service.Configuration.DataModel.Association;
using Selsatia.Service.Configuration.Dto.Association;
using Selsatia.Service.Configuration.Service.DataModel;

using log4net;

namespace Selsatia.Service.Configuration.Service.Data
{
  public class AssociationPersistence : IAssociationPersistence
  {
    private readonly IDataContext dataContext;

    private readonly IDataModelService dataModelService;

    private readonly IEntityKeyFactory entityKeyFactory;

    private readonly Func<IQueryBuilder<AssociationColumnProvider>> queryBuilderCreator;

    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(AssociationPersistence));

    public AssociationPersistence(IDataContext dataContext, IDataModelService dataModelService, IEntityKeyFactory entityKeyFactory, Func<IQueryBuilder<AssociationColumnProvider>> queryBuilderCreator)
    {
      this.dataContext = dataContext;
      this.dataModelService = dataModelService;
      this.entityKeyFactory = entityKeyFactory;
      this.queryBuilderCreator = queryBuilderCreator;
    }

    /// <summary>
    /// A collection URL gets a fresh GUID appended as the new association's id, an element URL
    /// supplies its own id, and any other URL type is rejected.
    /// </summary>
    public IAssociation Insert(RestUri associationUrl, RestUri toEntityUrl, bool removable, string sortIndex1, string sortIndex2)
    {
      IAssociation association;

      switch (associationUrl.Type)
      {
        case RestUriParser.ResourceType.Collection:
          association = InsertRepository(associationUrl.AppendId(Guid.NewGuid().ToString()), toEntityUrl, removable, sortIndex1, sortIndex2);
          break;
        case RestUriParser.ResourceType.Element:
          association = InsertRepository(associationUrl, toEntityUrl, removable, sortIndex1, sortIndex2);
          break;
        default:
          throw new NotSupportedException("RestUri type not supported");
      }

      return association;
    }

    /// <summary>
    /// Only element URLs are accepted, because the repository key is derived from the URL itself.
    /// </summary>
    public bool Delete(RestUri associationUrl)
    {
      ThrowExceptionWhenUrlDoesNotAddressEntity(associationUrl);

      var associationRepository = dataContext.FindAssociationRepository();
      return associationRepository.Delete(entityKeyFactory.FromUrl(associationUrl));
    }

    /// <summary>
    /// The URL must resolve to an association collection in its data model; links are then found by
    /// the parent entity's key and that collection's association uid.
    /// </summary>
    public IEnumerable<IAssociation> GetLinks(RestUri url)
    {
      var collection = dataModelService.Get(url).GetCollection(url.ToString());
      ThrowExceptionWhenUrlDoesNotAddressAssociatonCollection(url, collection);
      return GetAssociationCollection(url, collection);
    }

    public IAssociation Get(RestUri url)
    {
      ThrowExceptionWhenUrlDoesNotAddressEntity(url);
      var associationRepository = GetRepository();

      return associationRepository.GetById(entityKeyFactory.FromUrl(url));
    }

    /// <summary>
    /// Without an association uid the query covers every association; with one, it covers only that
    /// uid. The prefix filter on end URIs is applied afterwards with LINQ Where, so it runs when
    /// the result is enumerated.
    /// </summary>
    public IEnumerable<IAssociation> GetAllLinks(string baseUrl, string associationUid = null)
    {
      var associations = dataContext.CreateAssociationRepository();
      var associationQueryBuilder = queryBuilderCreator();
      if (!string.IsNullOrEmpty(associationUid))
      {
        associationQueryBuilder = associationQueryBuilder.Where(cp => cp.AssociationUid).Equals(associationUid);
      }

      var query = associationQueryBuilder.Build();
      var all = associations.Get(query);
      var filtered = all.Where(association => association.Ends.Any(e => e.Uri.StartsWith(baseUrl)));
      return filtered;
    }

    private static void ThrowExceptionWhenUrlDoesNotAddressAssociatonCollection(RestUri url, ICollection collection)
    {
      if (!(collection is AssociationCollection))
      {
        throw new AssociationModelException(url.ToString(), "URL must address an association collection.");
      }
    }

    private static void ThrowExceptionWhenUrlDoesNotAddressEntity(RestUri url)
    {
      if (url.Type != RestUriParser.ResourceType.Element)
      {
        throw new AssociationModelException(url.ToString(), "Url does not address an entity!");
      }
    }

    private IEnumerable<IAssociation> GetAssociationCollection(RestUri url, ICollection collection)
    {
      var associationRepository = GetRepository();

      // Associations are looked up from the owning entity, whose key comes from the parent entity
      // URL of the collection URL.
      var parentEntityKey = entityKeyFactory.FromUrl(url.ParentEntityUrl);
      var associations = associationRepository.FindByRelatedId(parentEntityKey, ((AssociationCollection)collection).AssociatonUid);
      return associations;
    }

    private IAssociationRepository GetRepository()
    {
      return dataContext.FindAssociationRepository();
    }

    /// <summary>
    /// Throws when the URL maps to no collection or to a collection that is not an entity
    /// collection.
    /// </summary>
    private EntityCollection GetEntityCollection(RestUri url)
    {
      var entityCollection = dataModelService.Get(url).GetCollection(url.ToString()) as EntityCollection;
      if (entityCollection == null)
      {
        throw new AssociationModelException(url.ToString(), "Collection addressed by associating uri does not exist in the data model!");
      }

      return entityCollection;
    }

    /// <summary>
    /// Returns the association end the data model defines between the two collections; its
    /// multiplicity drives the limit check in InsertRepository.
    /// </summary>
    private End ThrowExceptionWhenAssociationIsDeniedByDataModel(RestUri url, AssociationCollection fromAssociationCollection, EntityCollection toEntityCollection)
    {
      var associationEnd = dataModelService.Get(url).GetAssociatedEnd(fromAssociationCollection, toEntityCollection);
      if (associationEnd == null)
      {
        throw new AssociationModelException(url.ToString(), "Entity cannot be associated. Data model forbids associating these entities!");
      }

      return associationEnd;
    }

    private IAssociation InsertRepository(RestUri associationEntityUrl, RestUri toEntityUrl, bool removable, string sortIndex1, string sortIndex2)
    {
      // The target URL is trimmed to its base before validation, and both URLs must address single
      // elements.
      toEntityUrl = toEntityUrl.TrimmedBaseUri();
      ThrowExceptionWhenUrlDoesNotAddressEntity(associationEntityUrl);
      ThrowExceptionWhenUrlDoesNotAddressEntity(toEntityUrl);

      var associationRepository = dataContext.FindAssociationRepository();
      try
      {
        var fromEntityId = entityKeyFactory.FromUrl(associationEntityUrl.ParentEntityUrl);
        var toEntityId = entityKeyFactory.FromUrl(toEntityUrl);
        // The cast sits inside the try block, so a collection that is not an association
        // collection raises InvalidCastException, which the last catch wraps in an
        // AssociationModelException.
        var fromAssociationCollection = (AssociationCollection)dataModelService.Get(associationEntityUrl).GetCollection(associationEntityUrl.ToString());
        var toEntityCollection = GetEntityCollection(toEntityUrl);
        var associationEnd = ThrowExceptionWhenAssociationIsDeniedByDataModel(toEntityUrl, fromAssociationCollection, toEntityCollection);

        // Unbounded ends skip this block and rely only on the existence check below.
        if (!associationEnd.Multiplicity.IsUnbounded)
        {
          var associations = associationRepository.FindByRelatedId(fromEntityId, fromAssociationCollection.AssociatonUid).ToList();
          // An existing link to the same target makes the insert a no-op that returns null instead
          // of an error.
          if (associations.Any(e => e.Ends.Any(r => r.Id.Equals(toEntityId))))
          {
            return null;
          }

          // Example: with multiplicity 1 and one existing link to a different entity, the count of
          // 1 reaches the limit of 1 and the insert throws.
          if (associations.Count() >= associationEnd.Multiplicity.Value)
          {
            throw new AssociationModelException(
              associationEntityUrl.ToString(),
              toEntityUrl.ToString(),
              string.Format("Count of current associations exceeds multiplicity of the association in the data model. (Multiplicity: {0})", associationEnd.Multiplicity.Value));
          }
        }

        // Unbounded ends also avoid duplicates: when the pair already exists under this uid,
        // nothing is inserted and null is returned.
        if (!dataContext.DoesAssociationExist(fromEntityId, toEntityId, fromAssociationCollection.AssociatonUid))
        {
          var association = associationRepository.Insert(entityKeyFactory.FromUrl(associationEntityUrl), associationEntityUrl, fromEntityId, toEntityId, fromAssociationCollection.AssociatonUid, removable, sortIndex1, sortIndex2);
          // The cache entry stores the association uid, both entity keys and the id of the
          // association just inserted.
          dataContext.AddAssociationToCache(fromAssociationCollection.AssociatonUid, fromEntityId, toEntityId, association.Id.Value);
          return association;
        }

        return null;
      }
      catch (DataException)
      {
        // Data and model exceptions pass through unchanged; any other exception is wrapped
        // together with both URLs and kept as the inner exception.
        throw;
      }
      catch (AssociationModelException)
      {
        throw;
      }
      catch (Exception ex)
      {
        throw new AssociationModelException(associationEntityUrl.ToString(), toEntityUrl.ToString(), "Creating association failed.", ex);
      }
    }
  }
}
