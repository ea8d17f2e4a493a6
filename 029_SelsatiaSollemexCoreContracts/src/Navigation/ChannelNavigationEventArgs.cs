namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    /// <summary>
    /// The event args that accompany channel tile navigation events.
    /// </summary>
    public class ChannelNavigationEventArgs : TileNavigationEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelNavigationEventArgs"/> class.
        /// </summary>
        /// <param name="navigationTarget">
        /// The target of the tiles navigation event.
        /// </param>
        /// <param name="parent">
        /// The parent view model from which the navigation was initiated.
        /// </param>
        public ChannelNavigationEventArgs(IViewModel navigationTarget, IViewModel parent = null)
            : base(navigationTarget, parent)
        {
        }
    }
}
