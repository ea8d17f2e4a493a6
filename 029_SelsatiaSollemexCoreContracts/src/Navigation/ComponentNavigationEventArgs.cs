namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    /// <summary>
    /// The event args that accompany component tile navigation events.
    /// </summary>
    public class ComponentNavigationEventArgs : TileNavigationEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentNavigationEventArgs"/> class.
        /// </summary>
        /// <param name="navigationTarget">
        /// The target of the tiles navigation event.
        /// </param>
        /// <param name="parent">
        /// The parent view model from which the navigation was initiated.
        /// </param>
        public ComponentNavigationEventArgs(IViewModel navigationTarget, IViewModel parent = null)
            : base(navigationTarget, parent)
        {
        }
    }
}
