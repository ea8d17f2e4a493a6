/*
 * NTP switch and server address with a numeric time zone id, its display text and UI sort number.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface ITimeConfiguration
    {
        bool NtpActive { get; set; }

        string NtpServerAddress { get; set; }

        int TimeZoneId { get; set; }

        string TimeZoneDisplayValue { get; }

        int UiSortNumber { get; }
    }
}
