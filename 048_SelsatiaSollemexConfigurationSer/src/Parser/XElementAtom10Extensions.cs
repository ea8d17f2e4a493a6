/*
 * Converts between syndication objects and XML: it splits a stream into readers over each feed
 * element, and it writes a feed or an item as Atom 1.0 and parses the output back into an
 * XElement.
 */
using System.Collections.Generic;
using System.IO;
using System.ServiceModel.Syndication;
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Parser
{
    public static class XElementAtom10Extensions
    {
        public static IEnumerable<XmlReader> GetFeeds(this Stream stream)
        {
            // Because this is an iterator, the reader is disposed only when enumeration ends or
            // the enumerator is disposed.
            using (var reader = XmlReader.Create(stream))
            {
                while (reader.ReadToFollowing("feed"))
                {
                    yield return reader.ReadSubtree();
                }
            }
        }

        public static XElement AsXml(this SyndicationFeed feed)
        {
            XElement result;

            using (var memoryStream = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(memoryStream))
                {
                    // Disposing the writer before reading flushes its buffered output into the
                    // stream.
                    feed.SaveAsAtom10(writer);
                }

                // Rewinds the stream so the reader starts at the beginning of what was just
                // written.
                memoryStream.Position = 0;
                using (var reader = XmlReader.Create(memoryStream))
                {
                    var feedItemDoc = XDocument.Load(reader);
                    result = feedItemDoc.Root;
                }
            }

            return result;
        }

        /// <summary>
        /// The item as an Atom 1.0 entry element, written and read back like the feed.
        /// </summary>
        public static XElement AsXml(this SyndicationItem item)
        {
            using (var memoryStream = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(memoryStream))
                {
                    item.SaveAsAtom10(writer);
                }

                // This is the same rewind as for the feed; returning from inside the using blocks
                // still disposes both the reader and the stream.
                memoryStream.Position = 0;
                using (var reader = XmlReader.Create(memoryStream))
                {
                    return XDocument.Load(reader).Root;
                }
            }
        }
    }
}
