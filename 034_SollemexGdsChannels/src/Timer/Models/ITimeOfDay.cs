namespace Sollemex.GdsChannels.Timer.Models
{
    /// <summary>
    /// Marks when on a day a timer acts (whole day, fixed time, bounded period, dawn till dusk,
    /// dusk till dawn); the parser and the report tell the kinds apart by their type.
    /// </summary>
    public interface ITimeOfDay
    {
    }
}
