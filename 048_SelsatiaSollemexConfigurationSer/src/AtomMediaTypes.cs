/*
 * Holds the media-type strings that request and response code uses to mark Atom entries and feeds,
 * association payloads and change-event payloads.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient
{
    public static class AtomMediaTypes
    {
        public static readonly string ContentTypeAtomEntry = "application/atom+xml;type=entry";

        public static readonly string ContentTypeAtomFeed = "application/atom+xml;type=feed";

        public static readonly string ContentTypeApplicationXmlAssociations =
            "application/xml;type=associations";

        public static readonly string ContentTypeApplicationXmlChangesEvent =
            "application/xml;type=changesevent";
    }
}
