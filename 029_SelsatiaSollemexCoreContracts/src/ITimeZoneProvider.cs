/*
 * Lists all time zones and maps a numeric time zone id to a display name.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface ITimeZoneProvider
    {
        IEnumerable<ITimeZone> AllTimeZones { get; }

        string GetTimeZoneDisplayName(int timeZoneId);
    }
}
