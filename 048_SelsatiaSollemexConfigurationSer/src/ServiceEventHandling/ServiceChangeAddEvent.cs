/*
 * Represents an entity-creation change event, built either from its parts or from a change-event
 * XML element. Its text form is "Add: " followed by the base's invariant collection-type name.
 */
using System;
using System.Text;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling
{
  public class ServiceChangeAddEvent : ServiceChangeEntityEventBase, IServiceChangeAddEvent
  {
    public ServiceChangeAddEvent(string entityId,
                                 string collectionId,
                                 string uri,
                                 DateTime eventTimeStamp,
                                 string eventId)
      : base(entityId, collectionId, uri, eventTimeStamp, eventId)
    {
    }

    /// <summary>
    /// The base classes read CollectionId, Uri, Changed and EventId first, then EntityId in a
    /// second pass over the same element.
    /// </summary>
    public ServiceChangeAddEvent(XElement element)
      : base(element)
    {
    }

    public override string ToString()
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append("Add: ");
      stringBuilder.Append(base.ToString());
      return stringBuilder.ToString();
    }
  }
}
