/*
 * Prism pub/sub event that sends subscribers a location view model to navigate to, optionally with
 * its parent.
 */
namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using System;
    using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
    using Prism.Events;

    public class TypedElementNavigationEvent
        : PubSubEvent<TypedElementNavigationEventArg>
    {
    }

    public class TypedElementNavigationEventArg : EventArgs
    {
        /// <summary>
        /// Parent defaults to null when the caller has none to pass.
        /// </summary>
        public TypedElementNavigationEventArg(ILocationViewModel navigationTarget, ILocationViewModel parent = null)
        {
            this.NavigationTarget = navigationTarget;
            this.Parent = parent;
        }

        public ILocationViewModel NavigationTarget { get; }

        public ILocationViewModel Parent { get; }
    }
}
