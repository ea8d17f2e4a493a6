/*
 * Mirrors changes from an observed collection of association links into a collection of service
 * objects as seen from one source object. An added link becomes the representation of its other
 * side relative to the source. It is appended unless an object with that id is already present. A
 * removed link that touches the source drops the object carrying the other side's id.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.Linq;

  using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
  using Selsatia.Sollemex.Universal.Collections;
  using Selsatia.Sollemex.Universal.Interfaces;
  using Selsatia.Sollemex.Universal.Interfaces.Helper;

  public class AssociationLinkCollectionSynchronizer : CollectionObserverBase<IAssociationLink, IServiceObject>
  {
    private readonly IIdObject sourceId;

    private readonly IBidirectionalAssociationTransformator bidirectionalAssociationTransformator;

    public AssociationLinkCollectionSynchronizer(
      INotifyCollectionChanged publisher,
      ICollection<IServiceObject> subscriber,
      IIdObject sourceId,
      IBidirectionalAssociationTransformator bidirectionalAssociationTransformator,
      IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider)
      : base(publisher, subscriber, weakCollectionChangeEventManagerProvider)
    {
      this.bidirectionalAssociationTransformator = bidirectionalAssociationTransformator;
      this.sourceId = sourceId;
    }

    protected override void Add(IAssociationLink newObject)
    {
      var serviceObject = this.bidirectionalAssociationTransformator.GetUnidirectionalAssocationRepresentation(newObject, this.sourceId);
      // A null representation means the link gives nothing for this source, so it is ignored. The
      // id check keeps the subscriber free of duplicates.
      if (serviceObject == null)
      {
        return;
      }

      if (Subscriber.Any(i => i.Id.Equals(serviceObject.Id)))
      {
        return;
      }

      this.Subscriber.Add(serviceObject);
    }

    protected override void Remove(IAssociationLink oldItem)
    {
      if (!oldItem.IsAssociatedWith(this.sourceId))
      {
        return;
      }

      var otherAssociationId = oldItem.GetOtherAssociationId(this.sourceId);
      // Matching is by id, not by object identity, so any subscriber entry with the other side's
      // id is removed.
      var serviceObject = this.Subscriber.FirstOrDefault(i => i.Id.Equals(otherAssociationId));
      if (serviceObject == null)
      {
        return;
      }

      this.Subscriber.Remove(serviceObject);
    }
  }
}
