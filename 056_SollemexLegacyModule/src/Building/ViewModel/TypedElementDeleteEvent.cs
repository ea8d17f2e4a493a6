using Sollemex.LegacyModule.Contracts.ViewModel;

using Microsoft.Practices.Prism.Events;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    /// <summary>
    /// Represents a composite presentation event.
    /// An element will raise this event when it has been deleted.
    /// </summary>
    public class TypedElementDeleteEvent : CompositePresentationEvent<TypedElementDeleteEventArg>
    {
    }
}
