/*
 * Hands out plain IEvent instances, or deferred ones that also expose an Events sequence.
 */
namespace Selsatia.Service.Configuration.Event.Extended
{
    public interface IEventFactory<TEventArg>
    {
        IEvent<TEventArg> GetEvent();
        IDeferredEvent<TEventArg> GetDeferredEvent();
    }
}
