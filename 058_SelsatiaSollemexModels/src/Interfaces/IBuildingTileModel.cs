namespace Selsatia.Sollemex.Models.Interfaces
{
    using System.ComponentModel;
    using Selsatia.Sollemex.Core.Interfaces;

    /// <summary>
    /// Defines the building tile model interface
    /// </summary>
    public interface IBuildingTileModel : ITileModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets a value indicating whether this instance is building structure empty.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is building structure empty; otherwise, <c>false</c>.
        /// </value>
        bool IsBuildingStructureEmpty { get; }
    }
}
