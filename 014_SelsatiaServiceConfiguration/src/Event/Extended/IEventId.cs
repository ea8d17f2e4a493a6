/*
 * Wraps an event identifier as a single string Value.
 */
namespace Selsatia.Service.Configuration.Event.Extended
{
    public interface IEventId
    {
        string Value { get; }
    }
}
