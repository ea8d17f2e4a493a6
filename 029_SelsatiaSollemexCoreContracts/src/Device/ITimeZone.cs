/*
 * Time zone with a settable id, display text and UI sort number.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface ITimeZone
    {
        int TimeZoneId { get; set; }
        string TimeZoneDisplayValue { get; }
        int UiSortNumber { get; }
    }
}
