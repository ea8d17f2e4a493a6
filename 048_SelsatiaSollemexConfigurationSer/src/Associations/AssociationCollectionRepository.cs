/*
 * Caches association link collections by association id and hands out per-link subset collections
 * built from them. A main collection is created on demand by id, and its URI is registered for
 * service events. A subset is built on first request: the link's URI is read from the current
 * service provider, and the result is turned into association links. Those links are wrapped in a
 * synchronized collection, and any the main collection lacks are merged in. Subsets are cached by
 * URI and main collections by id. Loading a whole main collection always throws here.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
  using System.Collections.Generic;
  using System.Linq;

  using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
  using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
  using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling;
  using Selsatia.Sollemex.Universal.Interfaces;

  public class AssociationCollectionRepository : AssociationCollectionRepositoryBase, IAssociationCollectionRepository, IAssociationCollectionRepositoryFacade
  {
    private readonly IServiceObjectRegistration serviceEventingRegistration;

    public AssociationCollectionRepository(IServiceObjectRegistration serviceEventingRegistration, ICurrentSelectedServiceProvider serviceProvider, IAssociationCollectionFactory associationCollectionFactory, IAssociationLinkCollectionFactory associationLinkCollectionFactory)
        : base(serviceProvider, associationCollectionFactory, associationLinkCollectionFactory, new Dictionary<string, IAssociationModelCollection>())
    {
      this.serviceEventingRegistration = serviceEventingRegistration;
    }

    /// <summary>
    /// Returns the cached collection for uid, or creates and caches an empty one when a URI is
    /// given. With no URI and nothing cached it returns null. A non-null URI is registered on every
    /// call, even when the collection already exists.
    /// </summary>
    public override IAssociationModelCollection GetOrAddMainAssociationCollection(string uid, System.Uri collectionUri = null)
    {
      if (collectionUri != null)
      {
        this.serviceEventingRegistration.RegisterCollection(collectionUri);
      }

      var exists = this.IsAlreadyCached(uid);

      if (collectionUri == null && !exists)
      {
        return null;
      }

      if (exists)
      {
        return this.CachedMainCollection[uid];
      }

      var collection = new AssociationModelCollection(uid);

      this.CachedMainCollection.Add(uid, collection);

      return collection;
    }

    public IServiceObjectReadOnlyCollection GetAssociationCollectionSubSet(IAtomAssociationLinkBase associationAtomLink, IIdObject sourceId)
    {
      // Subsets are keyed by the link's URI, while main collections are keyed by its id. Only the
      // first call per URI reads and builds; the as-cast yields null if the cached object lacks
      // the read-only interface.
      if (!this.SubSetCache.ContainsKey(associationAtomLink.Id.Uri))
      {
        this.AddAssociationCollectionToCache(associationAtomLink, sourceId);
      }

      return this.SubSetCache[associationAtomLink.Id.Uri] as IServiceObjectReadOnlyCollection;
    }

    public IEnumerable<IAssociationLink> GetMatchingAssociationLinks(IAtomAssociationLinkBase associationLink, IIdObject sourceId)
    {
      var associationCollection = this.CachedMainCollection[associationLink.Id.Id];

      if (associationCollection != null)
      {
        // Where is deferred, so the filter runs only when the caller enumerates and reflects the
        // main collection at that time.
        return associationCollection.Where(al => al.IsAssociatedWith(sourceId));
      }

      return null;
    }

    public void DeleteAssociatedLinks(IList<IAtomAssociationLinkBase> atomAssociationLinks, IServiceObject serviceObject)
    {
      // The foreach casts each element to IUnidirectionalAtomAssociationLink, so an element of
      // another type throws. Uncached ids are skipped, so this call never creates a main
      // collection.
      foreach (IUnidirectionalAtomAssociationLink atomAssociationLink in atomAssociationLinks)
      {
        if (!this.IsAlreadyCached(atomAssociationLink.Id.Id))
        {
          continue;
        }

        var collectionToBeManipulated = this.GetOrAddMainAssociationCollection(atomAssociationLink.Id.Id, atomAssociationLink.Id.Uri) as System.Collections.ObjectModel.ObservableCollection<IAssociationLink>;

        if (collectionToBeManipulated != null)
        {
          // ToList takes a snapshot so items can be removed from the observable collection while
          // looping.
          foreach (var item in collectionToBeManipulated.ToList())
          {
            if (item.IsAssociatedWith(serviceObject.Id))
            {
              collectionToBeManipulated.Remove(item);
            }
          }
        }
      }
    }

    public void LoadMainCollection(IAtomAssociationLinkBase mainAssociationLink)
    {
      throw new System.NotImplementedException("the association collection does not support loading of all entities. Use FullLoadedCollectionRepository");
    }

    private void AddAssociationCollectionToCache(IAtomAssociationLinkBase unidirectionalAtomAssociationLink, IIdObject sourceId)
    {
      // The main collection is created and its URI registered before the read, so both remain even
      // if the read fails and the exception below is thrown.
      var mainCollection = GetOrAddMainAssociationCollection(unidirectionalAtomAssociationLink.Id.Id, unidirectionalAtomAssociationLink.Id.Uri);

      var associationLinkCollectionXml = this.CurrentSelectedServiceProvider.Read(unidirectionalAtomAssociationLink.Id.Uri);

      if (!associationLinkCollectionXml.IsValid)
      {
        throw new System.Exception("GetAssociationCollection failed.");
      }

      var associationLinkCollection = this.AssociationLinkCollectionFactory.Create(associationLinkCollectionXml).ToList();

      var synchronizedCollection = this.AssociationCollectionFactory.Create(associationLinkCollection, unidirectionalAtomAssociationLink, mainCollection, sourceId);

      // Only links the main collection does not already contain are appended, so rereading a URI
      // does not duplicate entries already present.
      var missingAssociations = this.GetMissingAssociations(mainCollection, associationLinkCollection);
      mainCollection.AddRange(missingAssociations);

      if (!this.SubSetCache.ContainsKey(unidirectionalAtomAssociationLink.Id.Uri))
      {
        this.SubSetCache.Add(unidirectionalAtomAssociationLink.Id.Uri, synchronizedCollection);
      }
    }

    private IEnumerable<IAssociationLink> GetMissingAssociations(IAssociationModelCollection mainCollection, IEnumerable<IAssociationLink> associationLinkCollection)
    {
      foreach (var currentAssociationLink in associationLinkCollection.Where(currentAssociationLink => !mainCollection.Contains(currentAssociationLink)))
      {
        yield return currentAssociationLink;
      }
    }
  }
}
