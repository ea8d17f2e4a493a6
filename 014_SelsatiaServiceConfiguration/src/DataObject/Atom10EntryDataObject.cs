/*
 * Carries one Atom 1.0 entry as a SyndicationItem and reads or writes it as XML through the item's
 * own Atom 1.0 formatter.
 */
namespace Selsatia.Service.Configuration.DataObject
{
  using System;
  using System.IO;
  using System.ServiceModel.Syndication;
  using System.Xml;

  using Selsatia.Service.Configuration.Assembler;

  public class Atom10EntryDataObject : TextDataObject
  {
    public Atom10EntryDataObject(SyndicationItem entry)
      : base(Definitions.Atom10EntryMediaType, System.Text.Encoding.UTF8)
    {
      if (entry == null)
      {
        throw new ArgumentNullException("entry");
      }

      this.Entry = entry;
      
    }

    public SyndicationItem Entry { get; private set; }

    public override void Deserialize(Stream inStream)
    {
      using (var reader = XmlReader.Create(inStream))
      {
        // Reads the incoming entry and replaces the Entry property with the item that was read.
        var formatter = this.Entry.GetAtom10Formatter();
        // The formatter comes from the current Entry, so Entry must be non-null here; the
        // constructor ensures this and the private setter keeps it that way.
        formatter.ReadFrom(reader);
        this.Entry = formatter.Item;
      }
    }

    public override void Serialize(Stream outputStream)
    {
      var settings = new XmlWriterSettings { Encoding = this.Encoding };

      // The writer's encoding follows the Encoding property, which is UTF-8 unless it has been
      // changed.
      using (var writer = XmlWriter.Create(outputStream, settings))
      {
        this.Entry.GetAtom10Formatter().WriteTo(writer);
        writer.Flush();
      }
    }
  }
}
