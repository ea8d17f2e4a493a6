namespace Selsatia.Sollemex.Universal.Infrastructure
{
    /// <summary>
    /// An event aggregator event seen through its interface.
    /// </summary>
    public interface IPubSubEvent<TPayload>
    {
        void Publish(TPayload payload);
    }
}
