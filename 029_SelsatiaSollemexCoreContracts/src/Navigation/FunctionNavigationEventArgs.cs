using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;

namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    /// <summary>
    /// The event args that accompany function tile navigation events.
    /// </summary>
    public class FunctionNavigationEventArgs : TileNavigationEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionNavigationEventArgs"/> class.
        /// </summary>
        /// <param name="navigationTarget">
        /// The target of the tiles navigation event.
        /// </param>
        /// <param name="parent">
        /// The parent view model from which the navigation was initiated.
        /// </param>
        public FunctionNavigationEventArgs(IViewModel navigationTarget, ILocationViewModel parent = null)
            : base(navigationTarget, parent)
        {
        }
    }
}
