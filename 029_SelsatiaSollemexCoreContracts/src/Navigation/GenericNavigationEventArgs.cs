/*
 * Three Prism events, for component, function and alarm component navigation, share one argument
 * type. It forwards any view model target and optional parent to the tile navigation base.
 */
using Prism.Events;

namespace Selsatia.Sollemex.Core.Contracts.Navigation {
    public class GenericNavigationEventArgs : TileNavigationEventArgs {
        public GenericNavigationEventArgs(IViewModel navigationTarget, IViewModel parent = null)
            : base(navigationTarget, parent) {
        }
    }

    public class ComponentNavigationEvent : PubSubEvent<GenericNavigationEventArgs> {
    }

    public class FunctionNavigationEvent : PubSubEvent<GenericNavigationEventArgs> {
    }

    public class AlarmComponentNavigationEvent : PubSubEvent<GenericNavigationEventArgs> {
    }
}
