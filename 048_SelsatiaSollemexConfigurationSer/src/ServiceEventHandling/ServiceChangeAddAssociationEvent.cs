/*
 * Represents a service change notification that an association was added, and builds it from the
 * notification's XML. The creator reads the uaid and selfurl attributes of the Association child
 * element plus the Changed and EventId elements, and hands the link itself to an
 * IAssociationLinkParser. It passes all of these to the event constructor, which also converts the
 * association collection id into a QualifiedName.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling
{
   using System;
   using System.Text;
   using System.Xml.Linq;
   using Contracts;
   using Contracts.AssociationsModels;
   using Selsatia.Sollemex.Universal.Converter;
   using Selsatia.Sollemex.Universal.Infrastructure;
   using Selsatia.Sollemex.Universal.Types;

   public class ServiceChangeAddAssociationEvent : ServiceChangeAssociationEventBase
   {
      private readonly QualifiedNameConverter qualifiedNameConverter = new QualifiedNameConverter();

      public ServiceChangeAddAssociationEvent(IAssociationLink link, string associationCollectionId, string uri, DateTime eventTimeStamp, string eventId) : base(link)
      {
         CollectionId = associationCollectionId;
         Uri = uri;
         EventTimeStamp = eventTimeStamp;
         EventId = eventId;
         // CollectionType is derived through the converter from the same string that is stored as
         // CollectionId.
         CollectionType = (QualifiedName)qualifiedNameConverter.ConvertFrom(associationCollectionId);
      }

      public override string CollectionId { get; }

      public override string Uri { get; }

      public override DateTime EventTimeStamp { get; }

      public override string EventId { get; }

      public override QualifiedName CollectionType { get; }

      /// <summary>
      /// Prefixes the base description with "Add Assoc ".
      /// </summary>
      public override string ToString()
      {
         var sb = new StringBuilder();
         sb.AppendFormat("{0} Assoc ", nameof(EventType.Add));
         sb.AppendFormat(base.ToString());
         return sb.ToString();
      }
   }

   public class ServiceChangeAddAssociationEventCreator
   {
      private readonly IAssociationLinkParser associationLinkParser;

      public ServiceChangeAddAssociationEventCreator(IAssociationLinkParser associationLinkParser)
      {
         this.associationLinkParser = associationLinkParser;
      }

      public ServiceChangeAddAssociationEvent Create(XElement element)
      {
         var associationElement = element.Element(XmlNamespace.Configuration + "Association");

         // A missing Association element or attribute makes this line throw NullReferenceException
         // rather than yield null.
         var associationCollectionId = associationElement.Attribute("uaid").Value;
         var modelUri = associationElement.Attribute("selfurl").Value;

         // The TryParse result is not checked, so an unparsable Changed value leaves changedTime
         // at default(DateTime), which is DateTime.MinValue, instead of failing.
         DateTime.TryParse(element.Element(XmlNamespace.Configuration + "Changed").Value, out DateTime changedTime);

         var link = associationLinkParser.Parse(associationElement);

         var eventId = element.Element(XmlNamespace.Configuration + "EventId").Value;

         return new ServiceChangeAddAssociationEvent(link, associationCollectionId, modelUri, changedTime, eventId);
      }
   }
}
