/*
 * Plain data classes for a table of contents: each entry carries a device id, logical name,
 * configuration URL and hash. The parameterless constructors leave every property null, including
 * the entry list. The other TableOfContent constructor copies the given devices into a new list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model
{
    public class TocEntry
    {
        public TocEntry()
        {
        }

        /// <summary>
        /// Hash is not set here and stays null until assigned.
        /// </summary>
        public TocEntry(string deviceId, string logicalName, string as2ConfigurationUrl)
        {
            DeviceId = deviceId;
            LogicalName = logicalName;
            As2ConfigurationUrl = as2ConfigurationUrl;
        }

        public string DeviceId { get; set; }

        public string LogicalName { get; set; }

        public string As2ConfigurationUrl { get; set; }

        public string Hash { get; set; }
    }

    public class TableOfContent
    {
        public TableOfContent()
        {
        }

        public TableOfContent(IEnumerable<TocEntry> devices)
        {
            // ToList enumerates the source once and copies it, so later changes to the source are
            // not reflected in Entries.
            Entries = devices.ToList();
        }

        public IList<TocEntry> Entries { get; set; }
    }
}
