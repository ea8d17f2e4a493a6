using System.Collections.Generic;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.Location
{
    /// <summary>
    /// Helper for reading and writing the own location and all
    /// parent locations. By convention, the own node is
    /// the last one in the parent list.
    /// </summary>
    public interface ILocationInfoHelper : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the own location.
        /// </summary>
        string OwnLocation { get; set; }

        /// <summary>
        /// Gets or sets the list with all parent locations.
        /// By convention, the last item of this list is the
        /// own location.
        /// </summary>
        IEnumerable<string> ParentLocations { get; set; }
    }
}
