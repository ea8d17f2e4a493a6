using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;

namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    /// <summary>
    /// The event args that accompany alarm component tile navigation events.
    /// </summary>
    public class AlarmComponentNavigationEventArgs : TileNavigationEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmComponentNavigationEventArgs"/> class.
        /// </summary>
        /// <param name="navigationTarget">
        /// The target of the navigation event.
        /// </param>
        /// <param name="parent">
        /// The parent view model from which the navigation was initiated.
        /// </param>
        public AlarmComponentNavigationEventArgs(IViewModel navigationTarget, ILocationViewModel parent = null)
            : base(navigationTarget, parent)
        {
        }
    }
}
