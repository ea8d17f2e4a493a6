/*
 * Holds a SyndicationFeed and moves it to and from Atom 1.0 XML using the feed's own Atom 1.0
 * formatter.
 */
namespace Selsatia.Service.Configuration.DataObject
{
  using System;
  using System.IO;
  using System.ServiceModel.Syndication;
  using System.Xml;

  public class Atom10FeedDataObject : TextDataObject, IAtomFeedDataObject
  {
    public Atom10FeedDataObject(SyndicationFeed feed)
      : base(Definitions.Atom10FeedMediaType, System.Text.Encoding.UTF8)
    {
      if (feed == null)
      {
        throw new ArgumentNullException("feed");
      }

      this.Feed = feed;
    }

    /// <summary>
    /// Unlike the constructor, this public setter does not reject null, and Serialize and
    /// Deserialize both build their formatter from the current Feed, so Feed must be non-null when
    /// they run.
    /// </summary>
    public SyndicationFeed Feed { get; set; }

    public override void Deserialize(Stream inStream)
    {
      using (var reader = XmlReader.Create(inStream))
      {
        // Reads the incoming feed and replaces Feed with the parsed instance.
        var formatter = this.Feed.GetAtom10Formatter();
        formatter.ReadFrom(reader);
        this.Feed = formatter.Feed;
      }
    }


    public override void Serialize(Stream outputStream)
    {
      var settings = new XmlWriterSettings { Encoding = this.Encoding };

      using (var writer = XmlWriter.Create(outputStream, settings))
      {
        this.Feed.GetAtom10Formatter().WriteTo(writer);
        writer.Flush();
      }
    }
  }
}
