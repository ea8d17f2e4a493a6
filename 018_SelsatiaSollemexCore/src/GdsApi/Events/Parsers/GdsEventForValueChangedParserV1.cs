/*
 * Parses value-changed events into the parser version, the error and the details of one changed
 * value. These details are its id, URN, old and new values in both forms, and its state, all taken
 * from the value element under the root.
 */
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;

namespace Selsatia.Sollemex.Core.GdsApi.Events.Parsers
{
    public class GdsEventForValueChangedParserV1 : GdsEventParserBaseV1
    {
        protected override string EventType => "Value";

        private struct XmlTag
        {
            public const string Value = "value";
            public const string Id = "id";
            public const string Urn = "urn";
            public const string Old = "old";
            public const string New = "new";
            public const string OldInternal = "oldInternal";
            public const string NewInternal = "newInternal";
            public const string State = "state";
        }

        private struct XmlValue
        {
            public const string Missing = "missing";
            public const string Error = "error";
            public const string Value = "value";
            public const string Default = "Default";
        }

        /// <summary>
        /// An exact, case-sensitive mapping. The default state is expected as "Default" with a
        /// capital D, while the others are lowercase, so "default" gives null.
        /// </summary>
        public static GdsApiValueState? ParseState(string state)
        {
            switch (state)
            {
                case XmlValue.Missing:
                    return GdsApiValueState.Missing;
                case XmlValue.Error:
                    return GdsApiValueState.Error;
                case XmlValue.Value:
                    return GdsApiValueState.Value;
                case XmlValue.Default:
                    return GdsApiValueState.Default;
                default:
                    return null;
            }
        }

        public override IGdsEvent Parse(XDocument @event)
        {
            var value = @event?.Root?.Element("value");
            // A missing id falls back to "0" and so yields 0. Present text must be an integer for
            // XmlConvert.ToInt32, so "7" gives 7 and "x" throws a FormatException. The other
            // fields stay null when their elements are absent.
            return new GdsEventForValueChanged
            {
                Version = ParserVersion(@event?.Root?.Element("version")),
                Error = ParseError(@event?.Root?.Element("error")),
                Id = XmlConvert.ToInt32(value?.Element("id")?.Value ?? "0"),
                Urn = value?.Element("urn")?.Value,
                Old = value?.Element("old")?.Value,
                New = value?.Element("new")?.Value,
                OldeInternal = value?.Element("oldInternal")?.Value,
                NewInternal = value?.Element("newInternal")?.Value,
                State = ParseState(value?.Element("state")?.Value)
            };
        }
    }
}
