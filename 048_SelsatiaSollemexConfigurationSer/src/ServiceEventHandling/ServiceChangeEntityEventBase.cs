/*
 * Adds an entity id to the common change-event fields and derives a cached identity object from
 * the uri and entity id. The XML constructor lets the base read the common fields first, then
 * scans the same element again for the first EntityId element. Equality rests on the timestamp and
 * the event id.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling
{
  public class ServiceChangeEntityEventBase : ServiceChangeEventBase, IServiceChangeEntityEvent
  {
    /// <summary>
    /// Filled on the first read of ServiceObjectId and reused afterwards, so the IdObject is built
    /// only once.
    /// </summary>
    private IdObject serviceObjectId;

    public ServiceChangeEntityEventBase(string entityId,
                                        string collectionId,
                                        string uri,
                                        DateTime eventTimeStamp,
                                        string eventId)
      : base(collectionId, uri, eventTimeStamp, eventId)
    {
      EntityId = entityId;
    }

    public ServiceChangeEntityEventBase(XElement element)
      : base(element)
    {
      using (XmlReader xmlReader = element.CreateReader())
      {
        while (xmlReader.Read())
        {
          if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "EntityId")
          {
            // ReadElementContentAsString moves past the element, and the break keeps the first
            // EntityId even if later ones exist. EntityId stays null when the element has none.
            EntityId = xmlReader.ReadElementContentAsString();
            break;
          }
        }
      }
    }

    public string EntityId { get; private set; }

    public IIdObject ServiceObjectId
    {
      get { return serviceObjectId ?? (serviceObjectId = new IdObject(Uri, EntityId)); }
    }

    public bool Equals(ServiceChangeEntityEventBase other)
    {
      if (other == null)
        return false;
      if (ReferenceEquals(this, other))
        return true;
      return other.EventTimeStamp.Equals(EventTimeStamp) && other.EventId == EventId;
    }

    public override bool Equals(object obj)
    {
      if (obj == null)
        return false;
      if (ReferenceEquals(this, obj))
        return true;
      return obj.GetType() == typeof(ServiceChangeEntityEventBase) &&
             Equals((ServiceChangeEntityEventBase)obj);
    }

    public override int GetHashCode()
    {
      return EventTimeStamp.GetHashCode()*397 ^ (EntityId != null ? EntityId.GetHashCode() : 0);
    }
  }
}
