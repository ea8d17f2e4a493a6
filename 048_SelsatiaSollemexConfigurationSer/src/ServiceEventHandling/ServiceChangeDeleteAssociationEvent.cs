/*
 * Represents the deletion of an association, created by the nested creator from an association
 * change-event XML element. The creator reads the Association child's attributes and the Changed
 * and EventId children, and asks the injected parser for the link. It passes these values to the
 * constructor, which stores them and derives the collection type.
 */
using System;
using System.Text;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Universal.Converter;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling
{
  public class ServiceChangeDeleteAssociationEvent : ServiceChangeAssociationEventBase
  {
    private readonly QualifiedNameConverter qualifiedNameConverter = new QualifiedNameConverter();

    public ServiceChangeDeleteAssociationEvent(string accociationCollectionId,
      string selfuri,
      string uid,
      DateTime eventTimeStamp,
      string eventId,
      Contracts.IAssociationLink associationLink)
      : base(associationLink)
    {
      CollectionId = accociationCollectionId;
      // Converts the whole collection id, not only the text after the last colon as the entity
      // events do.
      CollectionType = (QualifiedName) qualifiedNameConverter.ConvertFrom(accociationCollectionId);
      Uri = selfuri;
      EventTimeStamp = eventTimeStamp;
      EventId = eventId;
    }

    public override string CollectionId { get; }

    public override string Uri { get; }

    public override DateTime EventTimeStamp { get; }

    public override string EventId { get; }

    public override QualifiedName CollectionType { get; }

    public override string ToString()
    {
      StringBuilder stringBuilder = new StringBuilder();
      // Combined with the base text this gives "Delete Assoc Collection type X", where X is
      // CollectionType.
      stringBuilder.AppendFormat("{0} Assoc ", "Delete");
      stringBuilder.AppendFormat(base.ToString());
      return stringBuilder.ToString();
    }

    public class ServiceChangeDeleteAssociationEventCreator
    {
      private readonly IAssociationLinkParser linkParser;

      public ServiceChangeDeleteAssociationEventCreator(IAssociationLinkParser linkParser)
      {
        this.linkParser = linkParser;
      }

      public ServiceChangeDeleteAssociationEvent Create(XElement element)
      {
        XElement xelement = element.Element(XmlNamespace.Configuration + "Association");
        var attribute1 = xelement.Attribute("uaid");
        // A missing Association element or a missing attribute makes the .Value access throw
        // NullReferenceException.
        string assocCollectionId = attribute1.Value;
        var attribute2 = xelement.Attribute("selfurl");
        string selfUri = attribute2.Value;
        var attribute3 = xelement.Attribute("uid");
        string uid = attribute3.Value;
        DateTime result;
        // If the Changed text does not parse, TryParse leaves result as DateTime.MinValue and the
        // event is still built.
        DateTime.TryParse(element.Element(XmlNamespace.Configuration + "Changed").Value, out result);
        string value = element.Element(XmlNamespace.Configuration + "EventId").Value;
        Contracts.IAssociationLink link = linkParser.Parse(xelement);
        return new ServiceChangeDeleteAssociationEvent(assocCollectionId, selfUri, uid, result, value, link);
      }
    }
  }
}
