/*
 * Serializes a SyndicationItem to an Atom 1.0 XML string by writing through its Atom10 formatter
 * into a StringBuilder.
 */
using System.Text;
using System.Xml;
using System.ServiceModel.Syndication;

namespace Selsatia.BaseSystem.Atom
{
    public static class SyndicationItemExtensions
    {
      public static string Serialize(this SyndicationItem item)
      {
        var stringBuilder = new StringBuilder();
        var xmlWriterSettings = new XmlWriterSettings {Encoding = Encoding.UTF8};

        using (var xmlWriter = XmlWriter.Create(stringBuilder, xmlWriterSettings))
        {
          item.GetAtom10Formatter().WriteTo(xmlWriter);
          xmlWriter.Flush();
        }

        // All output has reached the builder once the writer is disposed, which is why ToString
        // runs after the using block.
        return stringBuilder.ToString();
      }
    }
}
