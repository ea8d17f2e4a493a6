/*
 * Holds the fields that every non-association change event shares, and fills them either from
 * arguments or in one forward pass over an XML element. The pass reads CollectionId, Uri, Changed
 * and EventId wherever they occur in the subtree, and a later occurrence overwrites an earlier
 * one. The collection type is derived from the collection id. A field whose element is absent
 * keeps its default value.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.Universal.Converter;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling
{
  public abstract class ServiceChangeEventBase : Contracts.IServiceChangeEvent
  {
    private readonly QualifiedNameConverter qualifiedNameConverter = new QualifiedNameConverter();

    protected ServiceChangeEventBase(string collectionId, string uri, DateTime eventTimeStamp, string eventId)
    {
      EventId = eventId;
      CollectionId = collectionId;
      Uri = uri;
      EventTimeStamp = eventTimeStamp;
    }

    protected ServiceChangeEventBase(XElement element)
    {
      using (XmlReader xmlReader = element.CreateReader())
      {
        while (!xmlReader.EOF)
        {
          if (xmlReader.NodeType == XmlNodeType.Element)
          {
            string name = xmlReader.Name;
            switch (name)
            {
              case "CollectionId":
                CollectionId = xmlReader.ReadElementContentAsString();
                // Keeps only the text after the last colon, so "a:b:Thing" becomes "Thing"; an id
                // without a colon is used whole.
                string name1 = CollectionId.Split(new[] { ':' }).Last();
                CollectionType = (QualifiedName)qualifiedNameConverter.ConvertFrom(name1);
                // The ReadElementContentAs calls already move the reader past the element, so
                // continue skips the Read below. That Read would otherwise step over the next
                // node, which could be a wanted sibling element.
                continue;
              case "Uri":
                Uri = xmlReader.ReadElementContentAsString();
                continue;
              case "Changed":
                // The timestamp is stored as UTC.
                EventTimeStamp = xmlReader.ReadElementContentAsDateTime().ToUniversalTime();
                continue;
              case "EventId":
                EventId = xmlReader.ReadElementContentAsString();
                continue;
            }
          }
          xmlReader.Read();
        }
      }
    }

    public virtual string CollectionId { get; private set; }

    public QualifiedName CollectionType { get; private set; }

    public string EventId { get; private set; }

    public DateTime EventTimeStamp { get; private set; }

    public string Uri { get; private set; }

    public override string ToString()
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append(qualifiedNameConverter.ConvertToInvariantString(CollectionType));
      return stringBuilder.ToString();
    }
  }
}
