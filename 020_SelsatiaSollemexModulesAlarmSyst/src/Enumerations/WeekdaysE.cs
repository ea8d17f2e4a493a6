/*
 * Days of the week from MONDAY = 0 to SUNDAY = 6, unlike System.DayOfWeek, which starts at Sunday
 * = 0.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Enumerations
{
    public enum WeekdaysE
    {
        MONDAY = 0,
        TUESDAY,
        WEDNESDAY,
        THURSDAY,
        FRIDAY,
        SATURDAY,
        SUNDAY,
    }
}
