/*
 * Represents an entity-deletion change event, built either from its parts or from a change-event
 * XML element whose common fields and EntityId the base classes read. Its text form is "Delete: "
 * plus the collection-type name.
 */
using System;
using System.Text;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling
{
  public class ServiceChangeDeleteEvent : ServiceChangeEntityEventBase, IServiceChangeDeleteEvent
  {
    public ServiceChangeDeleteEvent(XElement element)
      : base(element)
    {
    }

    public ServiceChangeDeleteEvent(string entityId,
                                    string collectionId,
                                    string uri,
                                    DateTime eventTimeStamp,
                                    string eventId)
      : base(entityId, collectionId, uri, eventTimeStamp, eventId)
    {
    }

    /// <summary>
    /// Uses the same format as the add and update events, so their text differs only in the prefix.
    /// </summary>
    public override string ToString()
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append("Delete: ");
      stringBuilder.Append(base.ToString());
      return stringBuilder.ToString();
    }
  }
}
