/*
 * Prism pub/sub event that publishes the device library's search text, plus a Completed flag that
 * defaults to false when the publisher leaves it out.
 */
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public class DeviceLibraryFilterChangedEventArgs : SelsatiaEventArgs
    {
        public DeviceLibraryFilterChangedEventArgs(string searchText, bool filterComplected = false)
        {
            SearchText = searchText;
            Completed = filterComplected;
        }

        public string SearchText { get; }
        public bool Completed { get; }
    }

    public class DeviceLibraryFilterChangedEvent : PubSubEvent<DeviceLibraryFilterChangedEventArgs>
    {
    }
}
