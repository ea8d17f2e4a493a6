namespace Sollemex.GdsChannels.Timer.Models
{
    /// <summary>
    /// Marks a timer's recurrence (once, periodic, daily, weekly, monthly, yearly); the parser,
    /// the report and the timer types tell the kinds apart by their type.
    /// </summary>
    public interface ITimeInterval
    {
    }
}
