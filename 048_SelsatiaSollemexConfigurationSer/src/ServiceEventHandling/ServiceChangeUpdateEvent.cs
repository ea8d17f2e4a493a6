/*
 * Represents an entity-update change event that also carries an entity tag. The XML constructor
 * lets the base classes read the common fields and EntityId, then makes its own pass for the first
 * Etag element. The tag stays null when there is none.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling
{
  public class ServiceChangeUpdateEvent : ServiceChangeEntityEventBase, IServiceChangeUpdateEvent
  {
    public ServiceChangeUpdateEvent(string etag,
                                    string entityId,
                                    string collectionId,
                                    string uri,
                                    DateTime eventTimeStamp,
                                    string eventId)
      : base(entityId, collectionId, uri, eventTimeStamp, eventId)
    {
      Etag = etag;
    }

    public ServiceChangeUpdateEvent(XElement element)
      : base(element)
    {
      using (XmlReader xmlReader = element.CreateReader())
      {
        while (xmlReader.Read())
        {
          if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "Etag")
          {
            Etag = xmlReader.ReadElementContentAsString();
            break;
          }
        }
      }
    }

    public string Etag { get; private set; }

    /// <summary>
    /// Never set here, so it stays false unless a caller sets it after construction.
    /// </summary>
    public bool ForceUpdate { get; set; }

    public override string ToString()
    {
      StringBuilder stringBuilder = new StringBuilder();
      // The text form is "Update: " plus the collection-type name.
      stringBuilder.Append("Update: ");
      stringBuilder.Append(base.ToString());
      return stringBuilder.ToString();
    }
  }
}
