/*
 * Base for association change events: it holds the link given at construction and leaves the
 * collection id, uri, timestamp, event id and collection type for subclasses to supply. Its text
 * form is "Collection type " followed by the subclass's CollectionType.
 */
using System;
using System.Text;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling
{
  public abstract class ServiceChangeAssociationEventBase : IServiceChangeEvent
  {
    protected ServiceChangeAssociationEventBase(IAssociationLink link)
    {
      Link = link;
    }

    public IAssociationLink Link { get; private set; }

    public abstract string CollectionId { get; }

    public abstract string Uri { get; }

    public abstract DateTime EventTimeStamp { get; }

    public abstract string EventId { get; }

    public abstract QualifiedName CollectionType { get; }

    public override string ToString()
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.AppendFormat("Collection type {0}", CollectionType);
      return stringBuilder.ToString();
    }
  }
}
