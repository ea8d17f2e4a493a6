/*
 * Minimal event contract whose only member reports whether the event carries an error.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Events
{
    public interface IEvent
    {
        bool HasError { get; }
    }
}
