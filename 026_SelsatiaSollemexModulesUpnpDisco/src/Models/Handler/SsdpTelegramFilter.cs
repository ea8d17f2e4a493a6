/*
 * Decides which SSDP telegrams go on for processing. Search requests are always rejected. In the
 * default mode, only telegrams whose NT or ST header names the vendor device type pass, and a
 * second device type is admitted when the ShowIseDevices toggle is on. Check runs under a private
 * lock, so concurrent callers are handled one at a time.
 */
using System;
using System.Globalization;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Ssdp;
using Selsatia.Sollemex.Universal.FeatureToggles;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models.Handler 
{
    public class SsdpTelegramFilter : IFilter<ISsdpTelegram>
    {
        private const string SelsatiaNotificationType = "urn:selsatia-de:device:Device:1";
        private const string IseNotificationType = "urn:ise-de:device:Device:1";

        private readonly bool eventGdsOnly;

        private readonly object telegramFilterLock = new Object();

        /// <summary>
        /// Passing false admits every telegram that is not a search request, whatever its type
        /// headers say.
        /// </summary>
        public SsdpTelegramFilter(bool eventGdsOnly = true)
        {
            this.eventGdsOnly = eventGdsOnly;
        }

        public bool Check(ISsdpTelegram telegram)
        {
            lock (telegramFilterLock)
            {
                var result = false;

                // The prefix match ignores case, so "m-search * http/1.1" is rejected as well;
                // NOTIFY messages and 200 OK responses go on.
                if (telegram.RequestLine.StartsWith("M-SEARCH * HTTP/1.1", true, CultureInfo.InvariantCulture) == false)
                {
                    if (eventGdsOnly == true)
                    {
                        if (TelegramMatchingFilter(telegram) == true)
                            result = true;
                    }
                    else
                        result = true;
                }
                return result;
            }
        }

        private static bool TelegramMatchingFilter(ISsdpTelegram telegram)
        {
            var nt = telegram.GetHeaderValue("NT");
            var st = telegram.GetHeaderValue("ST");

            // Matching is exact and case-sensitive; NT is present on NOTIFY messages and ST on
            // search responses, so either header is enough.
            if (nt == SelsatiaNotificationType || st == SelsatiaNotificationType)
                return true;

            if (FeatureToggle.Instance["ShowIseDevices"] == true)
            {
                if (nt == IseNotificationType || st == IseNotificationType)
                    return true;
            }

            return false;
        }
    }
}
