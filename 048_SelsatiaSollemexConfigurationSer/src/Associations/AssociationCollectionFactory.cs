/*
 * Builds the synchronized subset collection for one association link and source object. The raw
 * association links are first transformed into a target collection relative to the source id. A
 * synchronized collection is then created that observes the main association collection, is bound
 * to that target collection, and is keyed by the link id and the source id.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
  using System.Collections.Generic;

  using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
  using Selsatia.Sollemex.Universal.Collections;
  using Selsatia.Sollemex.Universal.Interfaces;
  using Selsatia.Sollemex.Universal.Interfaces.Helper;

  public class AssociationCollectionFactory : IAssociationCollectionFactory
  {
    private readonly IBidirectionalAssociationCollectionTransformator associationCollectionTransformator;
    private readonly ISynchronizedCollectionFactory synchronizedCollectionFactory;

    public AssociationCollectionFactory(IBidirectionalAssociationCollectionTransformator associationCollectionTransformator, ISynchronizedCollectionFactory synchronizedCollectionFactory)
    {
      this.synchronizedCollectionFactory = synchronizedCollectionFactory;
      this.associationCollectionTransformator = associationCollectionTransformator;
    }

    public ISynchronizedCollection<IServiceObject> Create(IEnumerable<IAssociationLink> associationLinkCollection, IAtomAssociationLinkBase associationLink, IAssociationModelCollection mainCollection, IIdObject sourceId)
    {
      // The link list gives the target collection its starting contents; the main collection is
      // only passed to Observe on the next line, so the transformation has to run first.
      var targetCollection = this.associationCollectionTransformator.TransformToTargetCollection(associationLinkCollection, sourceId);

      var collection = this.synchronizedCollectionFactory.Observe(mainCollection).For(targetCollection).Create(associationLink.Id, sourceId);

      return collection;
    }
  }
}
