/*
 * Base for version 1 event parsers. Subclasses supply the event type text that CanParse matches
 * against /event/type and implement Parse. Parse uses the shared helpers here, which read the
 * version and error elements with fallbacks.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.GdsApi.Responses;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Events.Parsers;

namespace Selsatia.Sollemex.Core.GdsApi.Events.Parsers
{
    public abstract class GdsEventParserBaseV1 : IGdsEventParser
    {
        private const string FallBackVersion = "0.0";
        private const int FallBackCode = -1;
        protected abstract string EventType { get; }

        protected struct RootXmlTag
        {
            public const string Event = "event";
            public const string Version = "version";
            public const string Error = "error";
            public const string Code = "code";
            public const string Text = "text";
            public const string Hint = "hint";
            public const string Type = "type";
        }

        public abstract IGdsEvent Parse(XDocument @event);

        public virtual bool CanParse(XDocument @event)
        {
            // This is an exact ordinal comparison; a missing type element compares as null and
            // never matches.
            return (@event.XPathSelectElement("/event/type")?.Value) == EventType;
        }

        protected Version ParserVersion(XElement version)
        {
            // A missing version or text element gives 0.0. Text such as "1.2" becomes Version 1.2,
            // while malformed text makes the Version constructor throw.
            return new Version(version?.Element("text")?.Value ?? FallBackVersion);
        }

        protected IGdsResponseError ParseError(XElement error)
        {
            // A code that is missing or not an integer, such as "E1", becomes -1. The text and
            // hint are copied as found, or null.
            if (int.TryParse(error.Element("code")?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture,
                out var errorCode))
            {
                return new GdsResponseError(errorCode, error.Element("text")?.Value, error.Element("hint")?.Value);
            }

            return new GdsResponseError(FallBackCode, error.Element("text")?.Value, error.Element("hint")?.Value);
        }
    }
}
