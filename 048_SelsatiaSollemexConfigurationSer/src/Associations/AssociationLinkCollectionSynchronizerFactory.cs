/*
 * Creates AssociationLinkCollectionSynchronizer instances through a generic factory. The
 * publisher, subscriber and filter id are passed as Autofac typed parameters, and the remaining
 * constructor arguments are left to the generic factory.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
  using System.Collections.Generic;
  using System.Collections.Specialized;

  using Autofac;
  using Autofac.Core;

  using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
  using Selsatia.Sollemex.Universal.Interfaces;

  public class AssociationLinkCollectionSynchronizerFactory : IAssociationLinkCollectionSynchronizerFactory
  {
    private readonly IGenericFactory genericFactory;

    public AssociationLinkCollectionSynchronizerFactory(IGenericFactory genericFactory)
    {
      this.genericFactory = genericFactory;
    }

    public AssociationLinkCollectionSynchronizer Create(INotifyCollectionChanged publisher, ICollection<IServiceObject> subscriber, IIdObject filterId)
    {
      // Typed parameters match by declared type, so filterId binds to the constructor's IIdObject
      // parameter, sourceId.
      Parameter[] parameters = {
            new TypedParameter(typeof(INotifyCollectionChanged), publisher),
            new TypedParameter(typeof(ICollection<IServiceObject>), subscriber),
            new TypedParameter(typeof(IIdObject), filterId)
      };

      return this.genericFactory.Create<AssociationLinkCollectionSynchronizer>(parameters);
    }
  }
}
