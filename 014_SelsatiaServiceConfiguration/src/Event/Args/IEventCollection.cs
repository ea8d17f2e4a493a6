namespace Selsatia.Service.Configuration.Event.Args
{
    using System.Collections.Generic;
    using Selsatia.Service.Configuration.Event.Collector;

    /// <summary>
    /// The change events of one request, with the source that caused them.
    /// </summary>
    public interface IEventCollection : IEventCollector, ICollection<ResourceChangedEventArgs>
    {
    }
}
