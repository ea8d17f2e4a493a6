/*
 * Loads the time zone list from an XML resource and matches system time zones against it. The XML
 * is parsed on the first read of TimeZoneDocument. AllTimeZones fills a cached list from it on
 * first enumeration, so later calls reuse both. GetMostMatchingTimeZone and GetTimeZoneDisplayName
 * both search that cached list.
 */
namespace Selsatia.Sollemex.Core.Provider
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Linq;
    using System.Xml.Linq;

    using Selsatia.Sollemex.Core.Contracts;
    using Device;
    using Contracts.Device;

    using Resources = NotTranslatedResources.Resources;
    using TimeZone = Selsatia.Sollemex.Resources.Resources_TimeZones;

    /// <inheritdoc />
    public class TimeZoneProvider : ITimeZoneProvider
    {
        /// <summary>
        /// Matches the leading offset prefix of a TimeZoneInfo display name, such as "(UTC+01:00) "
        /// including the trailing whitespace; names without that prefix give an empty match.
        /// </summary>
        private static readonly Regex UtcOffsetExpression = new Regex(@"^\(UTC[+-]\d{2}:\d{2}\)\s");
        /// <summary>
        /// Filled lazily by AllTimeZones; an empty list means not loaded yet, so an XML with no
        /// entries is re-read on every access.
        /// </summary>
        private readonly IList<ITimeZone> allTimeZones = new List<ITimeZone>();

        private XDocument timeZoneDocument;

        /// <inheritdoc />
        public XDocument TimeZoneDocument
        {
            get
            {
                if (this.timeZoneDocument == null)
                {
                    this.timeZoneDocument = XDocument.Parse(Resources.TimeZones);
                }

                return this.timeZoneDocument;
            }
        }

        /// <inheritdoc/>
        public IEnumerable<ITimeZone> AllTimeZones
        {
            get
            {
                if (!this.allTimeZones.Any())
                {
                    foreach (XElement timeZoneData in this.TimeZoneDocument.Elements("TimeZones").SelectMany(t => t.Elements("TimeZone")))
                    {
                        int timeZoneId = int.Parse(timeZoneData.Elements("TimeZoneId").Single().Value);
                        // A translated name from the time zone resources wins; the XML display
                        // value is used only when no "TimeZone_" + id entry exists.
                        string displayValue = TimeZone.ResourceManager.GetString("TimeZone_" + timeZoneId) ?? timeZoneData.Elements("TimeZoneDisplayValue").Single().Value;
                        int sortId = int.Parse(timeZoneData.Elements("UiSortNumber").Single().Value);
                        ITimeZone timeZone = new Device.TimeZone(timeZoneId, displayValue, sortId);
                        this.allTimeZones.Add(timeZone);
                    }
                }

                return this.allTimeZones;
            }
        }

        /// <inheritdoc/>
        public ITimeZone GetMostMatchingTimeZone(TimeZoneInfo timeZoneInfo)
        {
            string localTimeZone = UtcOffsetExpression.Match(timeZoneInfo.DisplayName).Value;
            // For "(UTC+01:00) Amsterdam, Berlin, Bern" the prefix is "(UTC+01:00) " and the
            // cities are Amsterdam, Berlin and Bern.
            var cities = timeZoneInfo.DisplayName.Substring(localTimeZone.Length).Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
            // First choice is the same offset prefix plus at least one shared city. Next is any
            // entry with that prefix. Last is the first entry in XML order, and First throws if
            // the list is empty.
            var neededTimeZone = this.AllTimeZones.FirstOrDefault(tz => tz.TimeZoneDisplayValue.StartsWith(localTimeZone) && cities.Any(city => tz.TimeZoneDisplayValue.Contains(city)));

            if (neededTimeZone == null)
            {
                neededTimeZone = this.AllTimeZones.FirstOrDefault(tz => tz.TimeZoneDisplayValue.StartsWith(localTimeZone));
            }

            return neededTimeZone ?? this.AllTimeZones.First();
        }

        /// <inheritdoc/>
        public string GetTimeZoneDisplayName(int timeZoneId)
        {
            if (this.AllTimeZones.FirstOrDefault(tz => tz.TimeZoneId == timeZoneId) != null)
            {
                return this.AllTimeZones.FirstOrDefault(tz => tz.TimeZoneId == timeZoneId).TimeZoneDisplayValue;
            }

            return null;
        }
    }
}
